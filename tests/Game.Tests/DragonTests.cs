using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class DragonTests
    {
        static float X(string part)
        {
            return GameObject.Find(part).transform.position.x;
        }

        [Fact]
        public void EveryPartPutOnTheDragonReturnsToTheMapTwoStagesOn()
        {
            using Play play = Play.AtStage(12);
            play.Run("scene Dragon", "wait 1", "click Right", "click Right", "wait 1", "click Part6", "click Part5", "wait 1",
                "click Part1", "click Part2", "click Part3", "click Part4", "wait 15");
            Assert.Equal(14, PlayerPrefs.GetInt("CurrentLevel"));
            Assert.Equal("Map", play.Scene);
            string log = play.Log.ToString();
            Assert.True(play.InOrder("sound hp-75", "sound hp-76", "scene Map"), log);
            Assert.DoesNotContain("error:", log);
        }

        [Fact]
        public void PartsWaitForThePanelAndTheArrowsStopAtTheLastPosition()
        {
            using Play play = Play.AtStage(12);
            play.Run("scene Dragon", "click Part1", "wait 1");
            Assert.DoesNotContain("sound fx-5", play.Log.ToString());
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
