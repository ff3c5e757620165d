/*
 * Plays the RoadToShopping scene. Holding a press drives the car to the shops, and at stage 3 the
 * game then moves to the Map at stage 4. After a release the car slows to a stop. At stage 6, each
 * road part the car touches lays exactly one more part.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class RoadToShoppingTests
    {
        [Fact]
        public void HoldingDrivesTheCarToTheShopsAndTheMapAtTheNextStage()
        {
            using Play play = Play.AtStage(3);
            // "press 0 0" holds without a release through the 12 s wait.
            play.Run("scene RoadToShopping", "press 0 0", "wait 12");
            Assert.Equal("Map", play.Scene);
            Assert.Equal(4, PlayerPrefs.GetInt("CurrentLevel"));
            Assert.Contains("sound motor", play.Log.ToString());
            Assert.DoesNotContain("error:", play.Log.ToString());
        }

        [Fact]
        public void TheCarStandsUntilHeldAndCoastsToAStopWhenReleased()
        {
            using Play play = Play.AtStage(3);
            play.Run("scene RoadToShopping", "wait 2");
            Transform car = GameObject.Find("Car").transform;
            // Before any press the car stands at y 3.
            Assert.Equal(3f, car.position.y);
            play.Run("press 0 0", "wait 1", "release");
            float released = car.position.y;
            Assert.True(released < 3f);
            play.Run("wait 2");
            float stopped = car.position.y;
            // After the release the car keeps moving down for a while, then stops.
            Assert.True(stopped < released);
            play.Run("wait 1");
            // One more second leaves y unchanged, so the car has come to a full stop.
            Assert.Equal(stopped, car.position.y);
        }

        [Fact]
        public void EachPartTouchedLaysExactlyOneMore()
        {
            using Play play = Play.AtStage(6);
            play.Run("scene RoadToShopping");
            Transform road = GameObject.Find("Road").transform;
            // The road starts with two parts.
            Assert.Equal(2, road.childCount);
            play.Run("press 0 0", "wait 1.5");
            Assert.Equal(3, road.childCount);
            // A part disables its collider once touched, so it cannot lay a second part.
            Assert.False(road.GetChild(0).GetComponent<Collider2D>().enabled);
            Assert.Equal("road", road.GetChild(2).name);
            // The new part is named road and laid at y -24, to three decimals.
            Assert.Equal(-24f, road.GetChild(2).position.y, 3);
            play.Run("wait 2");
            Assert.Equal(4, road.childCount);
            // Laying road does not change the saved stage here.
            Assert.Equal(6, PlayerPrefs.GetInt("CurrentLevel"));
        }
    }
}
