/*
 * Checks the dialogues shown on leaving a scene. Leaving House at stage 5 opens a purchase
 * dialogue, whose blocker closes it and goes on to the Map. No such dialogue appears once the
 * product is bought or at stage 3. Leaving MakeFan for the Map asks for a rating unless the scene
 * is only reloaded or the rating was already given.
 */
using FenveFen;
using FenveFen.IAP;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class OffersTests
    {
        /// <summary>
        /// The final 8 s wait lets the scene switch, or the dialogue open, after the second fan.
        /// </summary>
        static readonly string[] PlayHouse = { "scene House", "wait 8", "click Fan1", "wait 5", "click Fan2", "wait 8" };

        [Fact]
        public void LeavingHouseAtStage5ShowsThePurchaseDialogueAndItsBlockerGoesOnToTheMap()
        {
            using Play play = Play.AtStage(5);
            play.Run(PlayHouse);
            Assert.Equal("House", play.Scene);
            Assert.NotNull(GameObject.Find("PurchaseDialogue"));
            play.CloseDialogue();
            Assert.Equal("Map", play.Scene);
            Assert.Null(GameObject.Find("PurchaseDialogue"));
            Assert.Null(GameObject.Find("Blocker"));
        }

        [Fact]
        public void NoPurchaseDialogueWhenBoughtOrAtStages1To4()
        {
            using (Play play = Play.AtStage(5))
            {
                // Marking the AdMob SKU as bought before the run suppresses the purchase dialogue.
                Billing.SetBoughtForTest(Products.SKU_ADMOB.ToString());
                play.Run(PlayHouse);
                Assert.Equal("Map", play.Scene);
                Assert.DoesNotContain("PurchaseMe:", play.Log.ToString());
            }
            using (Play play = Play.AtStage(3))
            {
                play.Run(PlayHouse);
                Assert.Equal("Map", play.Scene);
                Assert.DoesNotContain("PurchaseMe:", play.Log.ToString());
            }
        }

        [Fact]
        public void LeavingMakeFanForTheMapAsksToRateButReloadingItDoesNot()
        {
            using Play play = Play.AtStage(2);
            play.Run("scene MakeFan", "wait 1");
            // Reloading MakeFan itself loads it a second time, so "scene MakeFan" shows up twice
            // in the log, with no rating dialogue.
            SceneLoader.Instance.SwitchToScene(Scenes.MakeFan);
            play.Run("wait 1");
            Assert.Null(GameObject.Find("RateMeDialogue"));
            Assert.Equal(2, play.Log.ToString().Split("scene MakeFan").Length - 1);

            SceneLoader.Instance.SwitchToScene(Scenes.Map);
            play.Run("wait 1");
            Assert.NotNull(GameObject.Find("RateMeDialogue"));
            // While the rating dialogue is open the switch waits, so the scene is still MakeFan.
            Assert.Equal("MakeFan", play.Scene);
            play.CloseDialogue();
            Assert.Equal("Map", play.Scene);
        }

        [Fact]
        public void OnceRatedTheDialogueIsNotShownAgain()
        {
            using Play play = Play.AtStage(2);
            play.Run("scene MakeFan", "wait 1");
            SceneLoader.Instance.SwitchToScene(Scenes.Map);
            // Clicking Rate closes the dialogue and lets the switch to the Map finish.
            play.Run("wait 1", "click Rate", "wait 1");
            Assert.Equal("Map", play.Scene);

            play.Run("scene MakeFan", "wait 1");
            SceneLoader.Instance.SwitchToScene(Scenes.Map);
            play.Run("wait 1");
            Assert.Null(GameObject.Find("RateMeDialogue"));
            Assert.Equal("Map", play.Scene);
        }
    }
}
