/*
 * Plays the BuyingFlowers scene from stage 9. `Wanted` reads which bunch the shown cloud asks for
 * from the sprites under its `CloudScript`, and the test taps that bunch. One test buys until no
 * cloud remains, then checks the saved stage, the ikebana and the praise voice lines. The other
 * taps a wrong bunch first and checks that nothing is handed over.
 */
using System.Linq;
using System.Text.RegularExpressions;
using BuyingFlowers;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class BuyingFlowersTests
    {
        /// <summary>
        /// The bunch the shown cloud asks for ("Flower2" gives Bunch_2), and how many more.
        /// </summary>
        static (string bunch, int count) Wanted()
        {
            CloudScript cloud = Object.FindObjectOfType<CloudScript>();
            // No cloud means nothing is wanted, and that ends the buying loop below.
            if (cloud == null)
                return (null, 0);
            // Empty slots are dropped, so the length counts the flowers still wanted; only slot
            // 0's sprite names the bunch.
            SpriteRenderer[] slots = cloud.GetComponentsInChildren<SpriteRenderer>().Where(s => s.sprite != null).ToArray();
            return ("Bunch_" + slots[0].sprite.name.Substring("Flower".Length), slots.Length);
        }

        [Fact]
        public void BuyingEveryFlowerTheCloudsAskForSavesTheIkebanaAndReturnsToTheMap()
        {
            using Play play = Play.AtStage(9);
            play.Run("scene BuyingFlowers", "wait 10");
            // `Wanted` is read again on each pass as the clouds change, and the cap of 15 taps
            // bounds the loop if a cloud never clears.
            for (int taps = 0; taps < 15 && Wanted().bunch != null; taps++)
                play.Run("click " + Wanted().bunch, "wait 1.5");
            // A tap during the closing lines, once the last flower is in the bouquet, takes nothing.
            play.Run("click Bunch_0", "wait 2").CloseDialogue();
            Assert.Equal("Map", play.Scene);
            // Finishing stage 9 saves level 10 and stores the chosen ikebana id.
            Assert.Equal(10, PlayerPrefs.GetInt("CurrentLevel"));
            Assert.Equal(DataScript.Instance.IkebanaID, PlayerPrefs.GetInt("IkebanaID", -1));
            string log = play.Log.ToString();
            Assert.Contains("sound hp-45", log);
            Assert.DoesNotContain("error:", log);
            // Collects the praise lines hp-41 to hp-44 in log order; no two neighbours may be
            // equal, so no praise plays twice in a row.
            string[] praise = Regex.Matches(log, @"sound (hp-4[1-4])").Select(m => m.Groups[1].Value).ToArray();
            Assert.NotEmpty(praise);
            for (int i = 1; i < praise.Length; i++)
                Assert.NotEqual(praise[i - 1], praise[i]);
        }

        [Fact]
        public void ATapOnAnotherBunchHandsNothingAndDoesNotCount()
        {
            using Play play = Play.AtStage(9);
            play.Run("scene BuyingFlowers", "wait 10");
            (string bunch, int count) = Wanted();
            // Any bunch other than the wanted one: Bunch_1 when Bunch_0 is wanted, otherwise
            // Bunch_0.
            string other = bunch == "Bunch_0" ? "Bunch_1" : "Bunch_0";
            play.Run("click " + other, "wait 1.5");
            // A wrong tap puts no child under FlowerPosition, leaves the wish unchanged and plays
            // no fx-5; the right tap then adds one child.
            Assert.Equal(0, GameObject.Find("FlowerPosition").transform.childCount);
            Assert.Equal((bunch, count), Wanted());
            Assert.DoesNotContain("sound fx-5", play.Log.ToString());
            play.Run("click " + bunch, "wait 1.5");
            Assert.Equal(1, GameObject.Find("FlowerPosition").transform.childCount);
        }
    }
}
