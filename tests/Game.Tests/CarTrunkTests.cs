/*
 * Starts the trunk scene at stage 7 and waits ten seconds. The map must then be loaded with level
 * 8 saved and the three lines logged in order.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class CarTrunkTests
    {
        [Fact]
        public void TrunkScenePlaysItsLinesAndReturnsToTheMapAtTheNextStage()
        {
            using Play play = Play.AtStage(7);
            play.Run("scene CarTrunkScene", "wait 10");
            Assert.Equal("Map", play.Scene);
            Assert.Equal(8, PlayerPrefs.GetInt("CurrentLevel"));
            string log = play.Log.ToString();
            Assert.True(play.InOrder("sound dh-19", "sound hp-37", "sound dh-20"), log);
        }
    }
}
