/*
 * Checks the intro and the map's area locking. A fresh start plays the narration into Map, and
 * Skip jumps there without it. Clicking an area against the saved stage either opens its level
 * buttons or locks the area.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        /// <summary>
        /// An area counts as locked when its PolygonCollider2D is disabled. Find must locate the
        /// area, or this line throws.
        /// </summary>
        static bool Locked(string area)
        {
            return !GameObject.Find(area).GetComponent<PolygonCollider2D>().enabled;
        }

        [Fact]
        public void IntroPlaysToTheMapWhoseCurrentAreaOpensTheStageScene()
        {
            using Play play = new Play(start: true);
            play.Run("wait 10");
            Assert.Equal("Map", play.Scene);
            string log = play.Log.ToString();
            // The three narration sounds must come before the map scene. The log is passed as the
            // failure message.
            Assert.True(play.InOrder("sound n-1", "sound n-2", "sound n-3", "scene Map"), log);
            // For stage 1, Area0 holds Level1, which opens House and sets CurrentStage to 1.
            play.Run("click Area0", "click Level1", "wait 1");
            Assert.Equal("House", play.Scene);
            Assert.Equal(1, DataScript.Instance.CurrentStage);
        }

        [Fact]
        public void SkipLeadsToTheMap()
        {
            using Play play = new Play(start: true);
            play.Run("click Skip", "wait 1");
            Assert.Equal("Map", play.Scene);
            Assert.DoesNotContain("sound n-1", play.Log.ToString());
        }

        [Fact]
        public void AnotherAreaThanTheStagesOpensNothingAndLocks()
        {
            using Play play = Play.AtStage(1);
            // Stage 1 belongs to Area0, so clicking Area2 shows no Level6 and turns Area2's
            // collider off.
            play.Run("scene Map", "click Area2", "wait 1");
            Assert.Null(GameObject.Find("Level6"));
            Assert.True(Locked("Area2"));
        }

        [Fact]
        public void AfterTheLastStageAnyAreaOpensAndTheOthersClose()
        {
            using Play play = Play.AtStage(-1);
            play.Run("scene Map", "click Area0", "wait 1");
            Assert.NotNull(GameObject.Find("Level1"));
            play.Run("click Area2", "wait 1");
            Assert.NotNull(GameObject.Find("Level6"));
            Assert.Null(GameObject.Find("Level1"));
            Assert.False(Locked("Area0"));
        }
    }
}
