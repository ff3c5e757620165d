/*
 * Drives the House scene from stage 1 through the Play harness. One test taps both fans once they
 * glow and expects the Map, a saved stage of 2 and three sounds in order. The other taps too early
 * and expects no tap sound and no scene change.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class HouseTests
    {
        [Fact]
        public void TappingBothGlowingFansEndsTheSceneAtTheNextStage()
        {
            using Play play = Play.AtStage(1);
            // The 8 s wait comes before the first click, and the 5 s wait between clicks lets the
            // second fan start glowing.
            play.Run("scene House", "wait 8", "click Fan1", "wait 5", "click Fan2", "wait 5");
            Assert.Equal("Map", play.Scene);
            Assert.Equal(2, PlayerPrefs.GetInt("CurrentLevel"));
            string log = play.Log.ToString();
            Assert.True(play.InOrder("sound dh-3", "sound mh-1", "sound dh-4"), log);
            Assert.DoesNotContain("Exception", log);
        }

        [Fact]
        public void TappingAFanBeforeItGlowsDoesNothing()
        {
            using Play play = Play.AtStage(1);
            // Both clicks land 3 s in, before either fan glows, so neither one counts.
            play.Run("scene House", "wait 3", "click Fan1", "click Fan2", "wait 5");
            Assert.DoesNotContain("sound fx-6", play.Log.ToString());
            Assert.Equal("House", play.Scene);
        }
    }
}
