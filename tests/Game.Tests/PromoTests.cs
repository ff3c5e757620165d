/*
 * Runs the promo module against a local test server that serves a JSON set of games and their
 * icons from a temporary folder. The server records each request it serves, and each game the
 * module announces is collected as it arrives. The tests check four things: which games a boot
 * announces and caches; that a second boot reads the cache; that a failing server is retried and
 * an older cached set is discarded; and how the Map promo orders and hides its entries.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using FenveFen;
using Player;
using PromoPlugin;
using PromoServer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public sealed class PromoTests : IDisposable
    {
        /// <summary>
        /// Any bundle other than the game's own identifier, with a positive weight, is announced.
        /// </summary>
        const string Other = "com.other.game";

        /// <summary>
        /// Holds the set file and icons. Each test instance has its own folder, deleted in Dispose.
        /// </summary>
        readonly string m_Folder = Path.Combine(Path.GetTempPath(), "promo-set-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Concurrent because the server callback runs off the test thread.
        /// </summary>
        readonly ConcurrentQueue<string> m_Served = new ConcurrentQueue<string>();
        readonly List<PackageData> m_Received = new List<PackageData>();

        /// <summary>
        /// The subscription must be removed in Dispose, or later tests would still add to this
        /// instance's list.
        /// </summary>
        public PromoTests()
        {
            Directory.CreateDirectory(m_Folder);
            PromoModule.OnPackageReceived += m_Received.Add;
        }

        public void Dispose()
        {
            PromoModule.OnPackageReceived -= m_Received.Add;
            // Dispose also turns debug logging off, so it does not carry over into the next test.
            PromoModule.debug = false;
            Directory.Delete(m_Folder, true);
        }

        /// <summary>
        /// The stand-in server on a set of these games, each with a 120 px icon.
        /// </summary>
        Server Serve(params (string bundle, float weight)[] games)
        {
            // Each game gets a blank 120 × 120 PNG and a JSON entry whose name, alias and icon
            // file all come from its bundle.
            string items = string.Join(",", games.Select(g =>
            {
                File.WriteAllBytes(Path.Combine(m_Folder, g.bundle + ".png"), new Texture2D(120, 120).EncodeToPNG());
                return string.Format(CultureInfo.InvariantCulture, "{{\"app_bundle\":\"{0}\",\"app_name\":\"{0}\",\"app_alias\":\"{0}\",\"icon_url\":\"{0}.png\",\"app_weight\":{1}}}", g.bundle, g.weight);
            }));
            File.WriteAllText(Path.Combine(m_Folder, "set.json"), "{\"promo_set\":[" + items + "],\"pub\":\"Publisher\"}");
            // Each request the server answers is queued in m_Served, so tests can count requests
            // by path.
            return new Server(Path.Combine(m_Folder, "set.json"), "PROMO_HASH_KEY_PLACEHOLDER", 0, m_Served.Enqueue);
        }

        /// <summary>
        /// Runs frames, as a user waits, until done or the real-time cap.
        /// </summary>
        static void Until(Play play, Func<bool> done, double seconds = 10)
        {
            // The cap is in real seconds. Each loop sleeps 20 ms and then runs one frame.
            Stopwatch watch = Stopwatch.StartNew();
            // On reaching the cap Until returns silently, so the assertions that follow decide
            // whether the test fails.
            while (!done() && watch.Elapsed.TotalSeconds < seconds)
            {
                Thread.Sleep(20);
                play.Run("wait 1");
            }
        }

        static string Cache(Play play, string file)
        {
            // The promo cache lives under OBTAVELPromo inside the play's own save folder.
            return Path.Combine(play.Dir, "OBTAVELPromo", file);
        }

        [Fact]
        public void ABootFetchesTheSetAndCachesAndAnnouncesOnlyTheAllowedGame()
        {
            using Server server = Serve((Other, 1), (Application.identifier, 1), ("com.unweighted.game", 0));
            using Play play = new Play(promoHost: server.Url);
            // The module only announces after the fetch completes, so the test waits for the first
            // package.
            Until(play, () => m_Received.Count > 0);
            play.Run("wait 1");
            // Of the three games, only Other is announced: the game's own bundle and the weight-0
            // entry are not.
            Assert.Equal(Other, Assert.Single(m_Received).app_bundle);
            Assert.Equal(120, Assert.Single(PromoModule.Instance.GetPromoItems(10)).app_icon.width);
            Assert.True(File.Exists(Cache(play, "promo_data.json")));
            // Only Other's icon is written to the cache.
            Assert.Equal(new[] { Cache(play, Other + ".png") }, Directory.GetFiles(Cache(play, ""), "*.png"));
            Assert.DoesNotContain("error:", play.Log.ToString());
        }

        [Fact]
        public void ASecondBootBeforeTheUpdateTimeReadsTheCacheWithoutAskingForTheSet()
        {
            // No using here, because the server is disposed by hand before the second boot.
            Server server = Serve((Other, 1));
            using Play play = new Play(promoHost: server.Url);
            Until(play, () => m_Received.Count > 0);
            // The server is gone: a request for the set would now be logged as asked for.
            server.Dispose();
            m_Received.Clear();
            play.Log.Clear();
            PromoModule.debug = true;
            // The second boot reuses the same save folder, so the set written by the first boot is
            // still cached.
            Host.Boot(play.Dir, null, false);
            Assert.Equal(Other, Assert.Single(m_Received).app_bundle);
            // done never returns true, so this only runs about one second of frames.
            Until(play, () => false, 1);
            Assert.Single(PromoModule.Instance.GetPromoItems(10));
            Assert.DoesNotContain("ReceivePromoSet", play.Log.ToString());
        }

        [Fact]
        public void AFailingServerIsAskedFiveTimesAndASetCachedByAnOlderVersionIsNotUsed()
        {
            using Server server = new Server(Path.Combine(m_Folder, "missing.json"), "PROMO_HASH_KEY_PLACEHOLDER", 0, m_Served.Enqueue);
            PromoModule.debug = true;
            using Play play = new Play(() =>
            {
                // Saving one version below the module's current one makes the cached set count as
                // outdated.
                PlayerPrefs.SetInt("PromoVersion", PromoModule.promo_version - 1);
                Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "OBTAVELPromo"));
                File.WriteAllText(Path.Combine(Application.persistentDataPath, "OBTAVELPromo", "promo_data.json"), "{\"promo_set\":[{\"app_bundle\":\"" + Other + "\",\"app_weight\":1}],\"pub\":\"Publisher\"}");
                File.WriteAllBytes(Path.Combine(Application.persistentDataPath, "OBTAVELPromo", Other + ".png"), new Texture2D(120, 120).EncodeToPNG());
            }, promoHost: server.Url);
            // Retries take time, so the cap is raised to 30 s.
            Until(play, () => play.Log.ToString().Contains("Receive PromoSet from OBTAVEL server failed"), 30);
            Assert.Contains("failed: 500", play.Log.ToString());
            // Five set requests reached the server before the module gave up.
            Assert.Equal(5, m_Served.Count(line => line.Contains("getpromosetjson.php")));
            // The outdated cache is deleted rather than used, so no items remain and nothing is
            // announced.
            Assert.False(File.Exists(Cache(play, "promo_data.json")));
            Assert.Empty(PromoModule.Instance.GetPromoItems(10));
            Assert.Empty(m_Received);
        }

        /// <summary>
        /// A non-static link with empty members, used only to count as an open pop-up.
        /// </summary>
        sealed class PopUp : IExternalLink
        {
            public bool IsStatic => false;
            public void Show(bool param) { }
            public void CreateLink() { }
            public void DestroyLink() { }
        }

        [Fact]
        public void TheMapPromoRepeatsTheHeavierGameAndHidesWhileAPopUpLinkIsOpen()
        {
            using Server server = Serve(("com.heavy.game", 4), ("com.b.game", 1), ("com.c.game", 1), ("com.d.game", 1), ("com.e.game", 1));
            using Play play = new Play(promoHost: server.Url);
            // Waits until all five games are announced.
            Until(play, () => m_Received.Count == 5);
            play.Run("scene Map");
            PromoUI promo = GameObject.Find("Promo").GetComponent<PromoUI>();
            string[] Shown()
            {
                // The order and item lists are private fields, read by reflection.
                List<PackageData> items = (List<PackageData>)typeof(PromoUI).GetField("items", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(promo);
                List<int> order = (List<int>)typeof(PromoUI).GetField("items_order", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(promo);
                return order.Select(i => items[i].app_bundle).ToArray();
            }
            // Four games at weight 1 appear once each, and the weight-4 game appears twice: 6
            // entries.
            Assert.Equal(6, Shown().Length);
            Assert.Equal(2, Shown().Count(bundle => bundle == "com.heavy.game"));
            // The set asked again announces the same games again: they are not added twice.
            PromoModule.Instance.LoadPromoSet(ignore_timer: true);
            // The forced reload announces all five again, for 10 packages in all, yet the shown
            // list stays at 6.
            Until(play, () => m_Received.Count == 10);
            Assert.Equal(6, Shown().Length);

            Assert.Equal(Vector3.one, promo.transform.localScale);
            PopUp popUp = new PopUp();
            ExternalLinksManager.Instance.AddLink(popUp);
            // While the pop-up link is registered the promo is scaled to zero, and it returns to
            // one when the link is deleted.
            Assert.Equal(Vector3.zero, promo.transform.localScale);
            ExternalLinksManager.Instance.DeleteLink(popUp);
            Assert.Equal(Vector3.one, promo.transform.localScale);
        }
    }
}
