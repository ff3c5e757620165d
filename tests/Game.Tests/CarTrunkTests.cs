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
            Assert.True(log.IndexOf("sound dh-19") < log.IndexOf("sound hp-37") && log.IndexOf("sound hp-37") < log.IndexOf("sound dh-20"), log);
        }
    }
}
