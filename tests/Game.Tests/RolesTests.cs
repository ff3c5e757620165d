/*
 * Plays the Roles scene at stage 12. Each run taps through a full round of sushi making and then
 * plates the eight roll pieces. The tests check four things: finishing switches to Dragon; a
 * replayed round needs all eight pieces again; in game mode, rice spread on a single spot does not
 * finish the sheet. A separate test builds a two-point path and checks when PathFollower raises
 * OnFinished and where its followers end.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Alrelix;
using Roles;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class RolesTests
    {
        // One round in tap mode, from the mats to the cut, as a user taps it.
        static readonly string[] Round =
        {
            "click Bambuk1", "wait 5", "click Sauce", "wait 9", "click KitchenVan", "wait 12",
            "click Nori", "wait 3", "click RiceInPlate", "wait 4", "click KitchenVan", "wait 3",
            "click Fish", "wait 1", "click Fish", "wait 1", "click Fish", "wait 1.5",
            "click Cucumber", "wait 1", "click Cucumber", "wait 1", "click Cucumber", "wait 3",
            "click RollMat", "wait 10", "click Knife", "wait 2",
        };

        /// <summary>
        /// Opens the scene, taps the pan, then plays one full Round.
        /// </summary>
        static Play Start()
        {
            Play play = Play.AtStage(12);
            play.Run("scene Roles", "wait 4", "click Pan", "wait 7");
            return play.Run(Round);
        }

        /// <summary>
        /// Clicks Roll pieces from `from` up to `to` - 1, 0.3 s apart, then waits 2 s for the
        /// completion sound.
        /// </summary>
        static void Plate(Play play, int from, int to)
        {
            for (int i = from; i < to; i++)
                play.Run("click Roll" + i, "wait 0.3");
            play.Run("wait 2");
        }

        static int Count(Play play, string line)
        {
            // Anchoring to whole lines, with an optional carriage return, counts only exact log
            // lines, not longer lines that contain the text.
            return Regex.Matches(play.Log.ToString(), "^" + line + "\r?$", RegexOptions.Multiline).Count;
        }

        [Fact]
        public void OneRoundThenTheEndSwitchesToDragon()
        {
            using Play play = Start();
            Plate(play, 0, 8);
            // Plating all eight pieces plays the completion sound once.
            Assert.Equal(1, Count(play, "sound hp-12"));
            play.Run("click Finish", "wait 2");
            Assert.Equal("Dragon", play.Scene);
            Assert.Equal(1, Count(play, "sound hp-74"));
        }

        [Fact]
        public void AnotherRoundNeedsAllEightPiecesAgain()
        {
            using Play play = Start();
            Plate(play, 0, 8);
            play.Run("click PlayAgain", "wait 2");
            play.Run(Round);
            // Seven of eight pieces after a replay leave the count at one. The eighth piece brings
            // it to two.
            Plate(play, 0, 7);
            Assert.Equal(1, Count(play, "sound hp-12"));
            Plate(play, 7, 8);
            Assert.Equal(2, Count(play, "sound hp-12"));
            Assert.Equal("Roles", play.Scene);
        }

        [Fact]
        public void InGameModeRiceSpreadOverOneSpotOfTheSoftEdgedSheetDoesNotFinishIt()
        {
            using Play play = Play.AtStage(12);
            play.Run("scene Roles", "wait 4", "click Pan", "wait 7");
            // Up to the rice that the van spreads on the nori.
            play.Run(Round.Take(Array.IndexOf(Round, "click RiceInPlate") + 2).ToArray());
            // Game mode is switched on only after the rice is on the nori.
            DataScript.Instance.GameMode = true;
            int finished = 0;
            Action onFinished = () => finished++;
            // The static handler is removed in finally, so a failing assertion does not leave it
            // attached for other tests.
            PaintingRice.OnFinished += onFinished;
            try
            {
                // The placeholder sheet's pixels are partly transparent, as a soft sprite edge is.
                PaintingRice rice = GameObject.Find("RiceOnNori").GetComponent<PaintingRice>();
                // A new object at the rice's centre serves as the spoon, so AutoDraw paints around
                // one spot only.
                GameObject spoon = new GameObject("Spoon");
                spoon.transform.position = rice.transform.position;
                rice.AutoDraw(spoon, 0);
                play.Run("wait 15");
                Assert.Equal(0, finished);
            }
            finally
            {
                PaintingRice.OnFinished -= onFinished;
            }
        }

        [Fact]
        public void OncePathRaisesOnFinishedAtItsEndAndStopFollowingDoesNot()
        {
            using Play play = Play.AtStage(12);
            // Builds a path named Line, from (1,0,0) to (1,2,0), under a Paths object with a
            // BoxCollider and a WaypointManager.
            GameObject paths = new GameObject("Paths");
            paths.AddComponent<BoxCollider>();
            PathData path = ScriptableObject.CreateInstance<PathData>();
            path.pathName = "Line";
            path.wayPoints.Add(new Waypoint { position = new Vector3(1, 0, 0) });
            path.wayPoints.Add(new Waypoint { position = new Vector3(1, 2, 0) });
            paths.AddComponent<WaypointManager>().pathList.Add(path);
            int finished = 0;
            Action onFinished = () => finished++;
            PathFollower.OnFinished += onFinished;
            try
            {
                Transform once = new GameObject("Once").transform;
                // The follower starts at the origin. The test expects no finish after 1 s and
                // exactly one finish by 2 s, ending at (1,2,0).
                once.FollowPath("Line", 2, FollowType.Once, FollowDirection.Forward);
                play.Run("wait 1");
                Assert.Equal(0, finished);
                play.Run("wait 1");
                Assert.Equal(1, finished);
                Assert.True(Vector3.Distance(new Vector3(1, 2, 0), once.position) < 0.001f, once.position.ToString());

                Transform stopped = new GameObject("Stopped").transform;
                stopped.FollowPath("Line", 2, FollowType.Once, FollowDirection.Forward);
                play.Run("wait 1");
                // Stopping after 1 s leaves this follower near (1,1,0), and the finish count stays
                // at 1.
                stopped.StopFollowing();
                play.Run("wait 2");
                Assert.Equal(1, finished);
                Assert.True(Vector3.Distance(new Vector3(1, 1, 0), stopped.position) < 0.05f, stopped.position.ToString());
            }
            finally
            {
                PathFollower.OnFinished -= onFinished;
            }
        }
    }
}
