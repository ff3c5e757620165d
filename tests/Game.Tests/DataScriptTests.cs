/*
 * Checks the stage rules of `DataScript.Instance` against PlayerPrefs. A fresh save is at stage 1
 * and wears kimono 0, and -1 marks the end and takes no further writes. Stepping past 15 turns the
 * stage into -1 and saves it under CurrentLevel.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class DataScriptTests
    {
        [Fact]
        public void FreshSaveStartsAtStageOne()
        {
            using Play play = new Play();
            Assert.Equal(1, DataScript.Instance.CurrentStage);
        }

        [Fact]
        public void AFreshSaveWearsTheFirstKimono()
        {
            using Play play = new Play();
            // On a fresh save, GetKimono with no argument returns the same object as kimono 0.
            Assert.Same(DataScript.Instance.GetKimono(0), DataScript.Instance.GetKimono());
        }

        [Fact]
        public void StageWritesAreIgnoredAtTheEnd()
        {
            using Play play = Play.AtStage(-1);
            // Once the stage is -1, the setter ignores this write.
            DataScript.Instance.CurrentStage = 5;
            Assert.Equal(-1, DataScript.Instance.CurrentStage);
        }

        [Fact]
        public void StagePastFifteenBecomesTheEndAndIsSaved()
        {
            using Play play = Play.AtStage(15);
            // 15 + 1 is stored as -1, not as 16.
            DataScript.Instance.CurrentStage++;
            Assert.Equal(-1, DataScript.Instance.CurrentStage);
            Assert.Equal(-1, PlayerPrefs.GetInt("CurrentLevel"));
        }
    }
}
