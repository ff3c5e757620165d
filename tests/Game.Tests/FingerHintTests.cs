/*
 * Tests two finger hint systems built on a Spine skeleton. `Tap`, `Swipe` and `TutorialController`
 * run hints with start, update and complete callbacks, Kill, Complete, Pause and a stop at the end
 * of a cycle. `TutorialScript` shows its finger at a point or repeats a press, drag and release.
 * Fingers come from placeholder skeletons with fixed clip lengths, so the waits can be timed
 * against them, and each test first waits 1 s.
 */
using System;
using IxlaLia;
using Player;
using Spine.Unity;
using Tutorial;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class FingerHintTests
    {
        static Finger NewFinger()
        {
            // Tap lasts 0.5 s and Swipe_Up 1 s; Initialize builds the animation state before
            // Finger is added.
            SkeletonAnimation skeleton = Kit.Skeleton("Finger", SkeletonDataAsset.Placeholder("Finger").Anim("Tap", 0.5f).Anim("Swipe_Up", 1f));
            skeleton.Initialize(false);
            return skeleton.gameObject.AddComponent<Finger>();
        }

        static string Clip(Component finger)
        {
            // Names the clip on track 0.
            return finger.GetComponent<SkeletonAnimation>().state.GetCurrent(0).animation.name;
        }

        [Fact]
        public void ATapPlaysTapAtItsPlaceAndCompletesAfterTheTapLength()
        {
            using Play play = new Play();
            play.Run("wait 1");
            Finger finger = NewFinger();
            int started = 0, updated = 0, completed = 0;
            // Each setter returns the Tap, so the chain ends in Play, which sets the clip and
            // position at once.
            new Tap(new Vector3(2, 1, 0)).SetFinger(finger)._OnStartPrimitive(() => started++)
                ._OnUpdatePrimitive(() => updated++)._OnCompletePrimitive(() => completed++).Play();
            Assert.Equal("Tap", Clip(finger));
            Assert.Equal(new Vector3(2, 1, 0), finger.transform.position);
            play.Run("wait 0.4");
            // At 0.4 s, before the 0.5 s tap length, it has started once and updated each frame
            // but not completed; by 0.6 s it has.
            Assert.Equal(0, completed);
            Assert.Equal(1, started);
            Assert.True(updated > 20);
            play.Run("wait 0.2");
            Assert.Equal(1, completed);
            Assert.DoesNotContain("error:", play.Log.ToString());
        }

        [Fact]
        public void KillStopsAHintBeforeItsCallbackCompleteRunsItAtOnceAndPauseFreezesIt()
        {
            using Play play = new Play();
            play.Run("wait 1");
            Finger finger = NewFinger();
            int killed = 0, completed = 0;
            Tap tap = new Tap(Vector3.zero).SetFinger(finger)._OnCompletePrimitive(() => killed++);
            tap.Play();
            play.Run("wait 0.2");
            // Kill at 0.2 s drops the complete callback that was still due.
            tap.Kill();
            play.Run("wait 1");
            Assert.Equal(0, killed);

            ITutorialPrimitive hint = new Tap(Vector3.zero);
            hint.SetFinger(finger);
            hint._OnCompletePrimitive(() => completed++);
            hint.Play();
            // Complete runs the callback at once, and the wait below must not run it a second
            // time.
            hint.Complete();
            Assert.Equal(1, completed);
            play.Run("wait 1");
            Assert.Equal(1, completed);

            Swipe swipe = new Swipe(new Vector3(0, 0, 0), new Vector3(0, -4, 0)).SetFinger(finger);
            swipe.Play();
            play.Run("wait 0.5");
            // Paused halfway, the finger's position and clip time stay fixed through the next
            // second.
            swipe.Pause();
            Vector3 at = finger.transform.position;
            float clipTime = finger.GetComponent<SkeletonAnimation>().state.GetCurrent(0).TrackTime;
            play.Run("wait 1");
            Assert.Equal(at, finger.transform.position);
            Assert.Equal(clipTime, finger.GetComponent<SkeletonAnimation>().state.GetCurrent(0).TrackTime);
        }

        [Fact]
        public void ASwipeMovesTheFingerFromStartToEnd()
        {
            using Play play = new Play();
            play.Run("wait 1");
            Finger finger = NewFinger();
            int completed = 0;
            new Swipe(new Vector3(-2, 0, 0), new Vector3(2, 0, 0)).SetFinger(finger)._OnCompletePrimitive(() => completed++).Play();
            // A left-to-right swipe plays Swipe_Right_Stationary from the start x.
            Assert.Equal("Swipe_Right_Stationary", Clip(finger));
            Assert.Equal(-2f, finger.transform.position.x);
            play.Run("wait 0.5");
            // At 0.5 s the finger is near 0, midway between -2 and 2. By 1.1 s it is at the end
            // and has completed once, which fits a swipe of about 1 s.
            Assert.InRange(finger.transform.position.x, -0.1f, 0.1f);
            play.Run("wait 0.6");
            Assert.Equal(2f, finger.transform.position.x);
            Assert.Equal(1, completed);
            Assert.DoesNotContain("error:", play.Log.ToString());
        }

        [Fact]
        public void ATutorialStoppedAtTheEndOfItsCycleStaysHiddenAndSaysItFinished()
        {
            using Play play = new Play();
            play.Run("wait 1");
            SkeletonAnimation finger = NewFinger().GetComponent<SkeletonAnimation>();
            TutorialController tutorial = new TutorialController();
            tutorial.Initialize(finger, false, 1f);
            tutorial.AddTutorialItem(new TutorialItem(Tutorial.FingerAnimations.Tap, Vector3.zero));
            int finished = 0;
            Action onFinished = () => finished++;
            TutorialController.FinishCurrentCycle += onFinished;
            try
            {
                tutorial.Play();
                // Stop(true) lets the current cycle finish: the finger still shows at 0.4 s, hides
                // by 2.4 s and raises FinishCurrentCycle once.
                tutorial.Stop(true);
                play.Run("wait 0.4");
                Assert.True(finger.gameObject.activeSelf);
                play.Run("wait 2");
                Assert.False(finger.gameObject.activeSelf);
                Assert.Equal(1, finished);
            }
            finally
            {
                // The static event is cleared so the counter stops receiving calls from other
                // tests.
                TutorialController.FinishCurrentCycle -= onFinished;
            }
        }

        static TutorialScript NewTutorialScript(out SkeletonAnimation finger)
        {
            // Tap_Down and Tap_Up last 0.5 s each, and the finger starts hidden.
            finger = Kit.Skeleton("OldFinger", SkeletonDataAsset.Placeholder("OldFinger").Anim("Tap_Down", 0.5f).Anim("Tap_Up", 0.5f));
            finger.Initialize(false);
            finger.gameObject.SetActive(false);
            // Its finger is set before Awake, as a scene's serialized field is.
            GameObject tutorial = Kit.Obj("Tutorial");
            tutorial.SetActive(false);
            TutorialScript script = Kit.Set(tutorial.AddComponent<TutorialScript>(), "m_Finger", finger);
            tutorial.SetActive(true);
            return script;
        }

        [Fact]
        public void TutorialScriptTapShowsItsFingerAtThePointAndHideHidesIt()
        {
            using Play play = new Play();
            play.Run("wait 1");
            TutorialScript script = NewTutorialScript(out SkeletonAnimation finger);
            // Before its Start, as another script's Start would.
            TutorialScript.Instance.Tap(new Vector2(3, -2));
            Assert.True(finger.gameObject.activeSelf);
            Assert.Equal(new Vector3(3, -2, -9), finger.transform.position);
            Assert.Equal("Tap", finger.state.GetCurrent(0).animation.name);
            // Hide deactivates the finger and empties its track.
            script.Hide();
            Assert.False(finger.gameObject.activeSelf);
            Assert.Null(finger.state.GetCurrent(0));
            Assert.DoesNotContain("error:", play.Log.ToString());
        }

        [Fact]
        public void TutorialScriptTapMoveAndUpPressesDragsReleasesAndRepeats()
        {
            using Play play = new Play();
            play.Run("wait 1");
            TutorialScript script = NewTutorialScript(out SkeletonAnimation finger);
            play.Run("wait 0.1");
            // Traced: the finger presses at (1, 1, 0) and by 0.6 s holds Tap_Down_Idle. By 2.1 s
            // it is at (4, 1, 0), 3 to the right, playing Tap_Up. Half a second later it is back
            // at the start pressing again.
            script.TapMoveAndUp(new Vector3(1, 1, 0), 3, 0);
            play.Run("wait 0.6");
            Assert.Equal("Tap_Down_Idle", finger.state.GetCurrent(0).animation.name);
            play.Run("wait 1.5");
            Assert.Equal(new Vector3(4, 1, 0), finger.transform.position);
            Assert.Equal("Tap_Up", finger.state.GetCurrent(0).animation.name);
            play.Run("wait 0.5");
            Assert.Equal(new Vector3(1, 1, 0), finger.transform.position);
            Assert.Equal("Tap_Down", finger.state.GetCurrent(0).animation.name);
            script.Hide();
            // Three seconds after Hide the finger is still hidden, so the repeat has stopped.
            play.Run("wait 3");
            Assert.False(finger.gameObject.activeSelf);
            Assert.DoesNotContain("error:", play.Log.ToString());
        }
    }
}
