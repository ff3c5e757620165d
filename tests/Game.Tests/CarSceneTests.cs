/*
 * Runs the car scene from stage 5 one frame at a time until the stage counter moves. At that
 * moment the scene must still be CarScene and the motor stream already stopped. Two seconds later
 * the map must be loaded at level 6, with the voice lines and the motor logged in order.
 */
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
            play.Run("scene CarScene");
            // The stage goes up as the car leaves: the motor has stopped before the map loads.
            for (int frame = 0; frame < 600 && DataScript.Instance.CurrentStage == 5; frame++)
                EngineHost.Frame();
            Assert.Equal("CarScene", play.Scene);
            Assert.Empty(AudioController.GetStreams("motor"));
            play.Run("wait 2");
            Assert.Equal("Map", play.Scene);
            Assert.Equal(6, PlayerPrefs.GetInt("CurrentLevel"));
            string log = play.Log.ToString();
            Assert.True(play.InOrder("sound dh-15", "sound motor", "sound hp-33", "sound dh-16"), log);
            Assert.DoesNotContain("error:", log);
        }
    }
}
