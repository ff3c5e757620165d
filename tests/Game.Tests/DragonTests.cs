/*
 * Plays the Dragon scene from stage 12, where parts go onto numbered places and the Right arrow
 * scrolls the part panel. Finishing the dragon returns to Map two stages on. In GameMode, a part
 * dropped on a wrong place comes back with its normal scale and sorting order.
 */
using System;
using Dragon;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class DragonTests
    {
        static float X(string part)
        {
            // A part's world x tells whether the panel has scrolled it into view.
            return GameObject.Find(part).transform.position.x;
        }

        [Fact]
        public void EveryPartPutOnTheDragonReturnsToTheMapTwoStagesOn()
        {
            using Play play = Play.AtStage(12);
            // Two Right clicks bring Part6 and Part5 within reach before the other parts are
            // tapped.
            play.Run("scene Dragon", "wait 1", "click Right", "click Right", "wait 1", "click Part6", "click Part5", "wait 1",
                "click Part1", "click Part2", "click Part3", "click Part4", "wait 15");
            Assert.Equal(14, PlayerPrefs.GetInt("CurrentLevel"));
            Assert.Equal("Map", play.Scene);
            string log = play.Log.ToString();
            Assert.True(play.InOrder("sound hp-75", "sound hp-76", "scene Map"), log);
            Assert.DoesNotContain("error:", log);
        }

        /// <summary>
        /// Presses a part, moves it so it lies on the place of that index, and lets go.
        /// </summary>
        static string[] DropOn(string part, int place)
        {
            // Place n lies at x = -3.5 + 1.6n, y = -2.5, so place 2 is at -0.3. The invariant
            // format keeps the decimal point under any culture.
            return new[] { "press " + part, FormattableString.Invariant($"press {-3.5f + 1.6f * place} -2.5"), "release" };
        }

        [Fact]
        public void InGameModeAPartBackFromAWrongPlaceIsRestoredWhenAnEarlierPartLands()
        {
            using Play play = Play.AtStage(12);
            DataScript.Instance.GameMode = true;
            play.Run("scene Dragon", "wait 1");
            // Part1's ID names the place it belongs on; Part2 is dropped there first, then Part1.
            int first = GameObject.Find("Part1").GetComponent<ElementScript>().ID;
            play.Run(DropOn("Part2", first)).Run(DropOn("Part1", first)).Run("wait 1");
            // Once Part1 has landed, the next place appears.
            Assert.NotNull(GameObject.Find("Place" + (first + 1)));
            Transform back = GameObject.Find("Part2").transform, untouched = GameObject.Find("Part3").transform;
            // The part sent back must match an untouched part in scale and sorting order.
            Assert.Equal(untouched.localScale, back.localScale);
            Assert.Equal(untouched.GetComponent<SpriteRenderer>().sortingOrder, back.GetComponent<SpriteRenderer>().sortingOrder);
        }

        [Fact]
        public void PartsWaitForThePanelAndTheArrowsStopAtTheLastPosition()
        {
            using Play play = Play.AtStage(12);
            // Part1 tapped before the panel is ready gives no fx-5.
            play.Run("scene Dragon", "click Part1", "wait 1");
            Assert.DoesNotContain("sound fx-5", play.Log.ToString());
            // Part6 starts beyond x 8.9; two Right clicks bring it in, and a third leaves it where
            // it is.
            Assert.True(X("Part6") > 8.9f);
            play.Run("click Right", "click Right", "wait 1");
            float last = X("Part6");
            Assert.True(last < 8.9f);
            play.Run("click Right", "wait 1");
            Assert.Equal(last, X("Part6"));
            Assert.DoesNotContain("error:", play.Log.ToString());
        }
    }
}
