/*
 * Checks how analytics calls reach two sinks: the Unity Analytics recorder `UnityAnalytics.Sent`
 * and the `GoogleAnalytics` instance. `UnityAnalytics.Sent` holds pairs of an event name and a
 * parameter dictionary, and `GoogleAnalytics` keeps screens and events apart. Each test assumes
 * both recorders are empty when its Play session opens. It then drives the game or calls
 * `AnalyticsManager.LogEvent` directly, and compares what each sink captured.
 */
using System.Collections.Generic;
using System.Globalization;
using FenveFen;
using UnityEngine;
using Xunit;
using UnityAnalytics = UnityEngine.Analytics.Analytics;

namespace Game.Tests
{
    public class AnalyticsTests
    {
        [Fact]
        public void LoadingASceneLogsItsScreenToBothBackends()
        {
            using Play play = new Play(start: true);
            // Skipping from the start scene reaches Map within a second, and that one screen load
            // must show up once in each sink and add no Google event.
            play.Run("click Skip", "wait 1");
            Assert.Equal("Map", play.Scene);
            Assert.Equal(new[] { "Map" }, GoogleAnalytics.Instance.Screens);
            KeyValuePair<string, Dictionary<string, object>> sent = Assert.Single(UnityAnalytics.Sent);
            Assert.Equal("LogScreen", sent.Key);
            Assert.Equal("Map", sent.Value["screen"]);
            Assert.Empty(GoogleAnalytics.Instance.Events);
        }

        [Fact]
        public void LevelCompleteReachesUnityAnalyticsTypedAndSkipsSegmentsWithoutKeyOrValue()
        {
            using Play play = new Play();
            // A device whose locale writes decimals with a comma.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            // Under de-DE a culture-sensitive parse would not read "12.5" as twelve and a half, so
            // the expected 12.5f shows the parse ignores the current culture. The segments ":b",
            // "a:" and "c" lack a key, a value or the colon, and none of them reaches the
            // dictionary.
            try { AnalyticsManager.LogEvent(AnalyticsEvents.LevelComplete, "level:3;time:12.5;mode:easy;:b;a:;c"); }
            finally { CultureInfo.CurrentCulture = CultureInfo.InvariantCulture; }
            KeyValuePair<string, Dictionary<string, object>> sent = Assert.Single(UnityAnalytics.Sent);
            Assert.Equal("LevelComplete", sent.Key);
            // Numeric values arrive as floats ("3" becomes 3f), and the rest stay strings.
            Assert.Equal(new Dictionary<string, object> { { "level", 3f }, { "time", 12.5f }, { "mode", "easy" } }, sent.Value);
            // Google gets the whole raw message as the action, with an empty label and value 0.
            Assert.Equal(("LevelComplete", "level:3;time:12.5;mode:easy;:b;a:;c", "", 0L), Assert.Single(GoogleAnalytics.Instance.Events));
        }

        [Fact]
        public void AnEmptyMessageWhereTheMessageIsTheActionReachesNoGoogleAnalyticsEvent()
        {
            using Play play = new Play();
            // Both empty messages still reach Unity Analytics (count 2), but Google gets no event
            // when the action would be empty.
            AnalyticsManager.LogEvent(AnalyticsEvents.Custom, "");
            AnalyticsManager.LogEvent(AnalyticsEvents.LevelComplete, "");
            Assert.Empty(GoogleAnalytics.Instance.Events);
            Assert.Equal(2, UnityAnalytics.Sent.Count);
            // OpenPub without a message carries its own category and action, so it does reach
            // Google.
            AnalyticsManager.LogEvent(AnalyticsEvents.OpenPub);
            Assert.Equal(("Promo", "OpenURL Android: MoreGames", "", 0L), Assert.Single(GoogleAnalytics.Instance.Events));
        }
    }
}
