using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class CarSceneTests
    {
        [Fact]
        public void TheFamilyDrivesHomeAndTheMotorStopsAtTheMap()
        {
            using Play play = Play.AtStage(5);
            play.Run("scene CarScene", "wait 10");
            Assert.Equal("Map", play.Scene);
            Assert.Equal(6, PlayerPrefs.GetInt("CurrentLevel"));
            string log = play.Log.ToString();
            Assert.True(log.IndexOf("sound motor") >= 0 && log.IndexOf("sound dh-15") < log.IndexOf("sound hp-33") && log.IndexOf("sound hp-33") < log.IndexOf("sound dh-16"), log);
            Assert.Empty(AudioController.GetStreams("motor"));
            Assert.DoesNotContain("error:", log);
        }
    }
}
