/*
 * Plays the MakeFan scene from stage 2 by scripting clicks and drags. Every test first waits for
 * the sheets, then picks a sheet and folds a picture. The tests check three things: stopping after
 * one fan saves stage 3 and returns to the Map; a bad sheet only plays an error sound; replaying
 * raises the stage once, hints only the first time, and ends the game after the third fan.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class MakeFanTests
    {
        // Waits out the girl's and the father's scenes up to the sheets on the table.
        static readonly string[] ToTheSheets = { "scene MakeFan", "wait 25" };

        // Takes the picture, then folds it: five swipes along the dotted line, each followed by a tap.
        static string[] Fold(string picture)
        {
            // One fold is a drag onto the dotted line followed by a tap on the picture, with a 3 s
            // wait after each.
            string[] step = { "drag " + picture + " DottedLine", "wait 3", "click " + picture, "wait 3" };
            // The result is 2 + 5 × 4 = 22 commands: the opening click and wait, then five folds.
            return new[] { "click " + picture, "wait 3" }.Concat(Enumerable.Repeat(step, 5).SelectMany(s => s)).ToArray();
        }

        [Fact]
        public void OneFanThenStopSavesTheNextStageAndReturnsToTheMap()
        {
            using Play play = Play.AtStage(2);
            // Stop followed by a 25 s wait reaches the dialogue that offers open on leaving.
            // Closing it lets the Map load.
            play.Run(ToTheSheets).Run("click GoodSheet", "wait 1").Run(Fold("Picture2")).Run("click Stop", "wait 25").CloseDialogue();
            Assert.Equal("Map", play.Scene);
            Assert.Equal(3, PlayerPrefs.GetInt("CurrentLevel"));
            string log = play.Log.ToString();
            Assert.True(play.InOrder("sound hp-11", "sound hp-13", "sound n-7"), log);
        }

        [Fact]
        public void ABadSheetOnlyPlaysAnErrorSound()
        {
            using Play play = Play.AtStage(2);
            play.Run(ToTheSheets).Run("click BadSheet1", "wait 1");
            string log = play.Log.ToString();
            // The error sound can be any one of three, so the test accepts whichever is logged.
            Assert.Contains(new[] { "sound hp-200", "sound hp-201", "sound hp-202" }, s => log.Contains(s));
            Assert.DoesNotContain("sound hp-5", log);
            Assert.Null(GameObject.Find("Picture1"));
            Assert.NotNull(GameObject.Find("GoodSheet"));
        }

        [Fact]
        public void PlayingAgainRaisesTheStageOnceHintsOnlyTheFirstFanAndTheThirdFanEndsTheGame()
        {
            using Play play = Play.AtStage(2);
            play.Run(ToTheSheets).Run("click GoodSheet", "wait 1", "click Picture1", "wait 2.5");
            Assert.NotNull(GameObject.Find("Finger"));
            // Skip(2) drops Fold's opening click and wait, because Picture1 was already clicked
            // above to show the finger hint.
            play.Run(Fold("Picture1").Skip(2).ToArray()).Run("click PlayAgain", "wait 1", "click GoodSheet", "wait 1");
            Assert.Equal(3, PlayerPrefs.GetInt("CurrentLevel"));
            // The finished picture is back in its place, aligned to the screen's width.
            Transform picture = GameObject.Find("Picture1").transform;
            // The expected x is -0.55 × 5 × 1920 / 1080 ≈ -4.889, compared to three decimals.
            Assert.Equal(-0.55f * 5f * 1920 / 1080, picture.position.x, 3);
            Assert.Equal(1f, picture.localScale.x, 3);
            // On the second fan, no finger hint appears after the same 2.5 s.
            play.Run("click Picture1", "wait 2.5");
            Assert.Null(GameObject.Find("Finger"));
            play.Run(Fold("Picture1").Skip(2).ToArray()).Run("click PlayAgain", "wait 1", "click GoodSheet", "wait 1");
            play.Run(Fold("Picture3")).Run("wait 25").CloseDialogue();
            Assert.Equal("Map", play.Scene);
            Assert.Equal(3, PlayerPrefs.GetInt("CurrentLevel"));
            // Splitting on the sound and subtracting one counts its occurrences: one per finished
            // fan, three in all.
            Assert.Equal(3, play.Log.ToString().Split("sound hp-12").Length - 1);
        }
    }
}
