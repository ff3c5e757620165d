/*
 * Plays the MakeIkebana scene at stage 10 with IkebanaID 2. One test drops each of four flowers on
 * its place and expects the Map at stage 11. The other drops a flower on the wrong place and
 * checks three things: it flies back to its start, it cannot be grabbed in flight, and nothing is
 * coloured until it lands on its own place.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class MakeIkebanaTests
    {
        static Play AtIkebana2()
        {
            // AtStage runs this callback after it sets CurrentLevel, so both values are in the
            // save before boot.
            Play play = Play.AtStage(10, () => PlayerPrefs.SetInt("IkebanaID", 2));
            play.Run("scene MakeIkebana", "wait 3");
            return play;
        }

        [Fact]
        public void DraggingEachFlowerOntoItsPlaceFinishesTheIkebanaAndReturnsToTheMap()
        {
            using Play play = AtIkebana2();
            // The 2 s wait after the last drop lets the scene switch to the Map.
            play.Run("drag Flower0 Place0", "drag Flower1 Place1", "drag Flower2 Place2", "drag Flower3 Place3", "wait 2");
            Assert.Equal("Map", play.Scene);
            Assert.Equal(11, PlayerPrefs.GetInt("CurrentLevel"));
            Assert.DoesNotContain("error:", play.Log.ToString());
        }

        [Fact]
        public void AFlowerDroppedAwayFromItsPlaceReturnsAndColoursNothing()
        {
            using Play play = AtIkebana2();
            Vector3 start = GameObject.Find("Flower0").transform.position;
            // While it flies back it cannot be taken, not even onto its place (-6 2).
            play.Run("drag Flower0 Place1", "press Flower0", "press -5.5 1.5", "release", "wait 1");
            // After a 1 s wait the flower is back exactly at its start, and its place still shows
            // the white sprite.
            Assert.Equal(start, GameObject.Find("Flower0").transform.position);
            Assert.Equal("White0", GameObject.Find("Place0").GetComponent<SpriteRenderer>().sprite.name);
            Assert.DoesNotContain("sound fx-5", play.Log.ToString());
            // A correct drop destroys the flower and swaps its place's sprite from White0 to
            // Colour0.
            play.Run("drag Flower0 Place0");
            Assert.Null(GameObject.Find("Flower0"));
            Assert.Equal("Colour0", GameObject.Find("Place0").GetComponent<SpriteRenderer>().sprite.name);
            Assert.Equal("MakeIkebana", play.Scene);
        }
    }
}
