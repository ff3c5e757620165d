/*
 * Keeps one persistent component that fetches a list of promoted apps from a server, stores the
 * raw JSON on disk, and downloads and caches each app's icon. Awake claims the static Instance,
 * creates the storage folder and wipes cached data after a version bump. Start replays the cached
 * JSON and icons, then asks the server for a new list if the stored next-update time has passed.
 * Each received list is filtered, put in weighted random order, and handed to icon downloads.
 * Listeners get OnPackageReceived only for items whose icon is cached, and the blocking_access
 * flag guards every pass over promo_set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace PromoPlugin
{
    /// <summary>
    /// Provides Promo functionality
    /// </summary>
    public class PromoModule : MonoBehaviour
    {
        /// <summary>
        /// Set by the first instance to run Awake; any later copy destroys its own GameObject.
        /// </summary>
        public static PromoModule Instance;

        /// <summary>
        /// Raising this above the value stored in PlayerPrefs makes CheckVersion delete the cached
        /// JSON and reset the update timer.
        /// </summary>
        public const int promo_version = 16;

        public static bool debug = false;

        private const string promo_key = "PROMO_HASH_KEY_PLACEHOLDER";

        // The environment variable PROMO_HOST, when set, points it at another server (e.g. one on this machine).
        private static string host => string.IsNullOrEmpty(Environment.GetEnvironmentVariable("PROMO_HOST")) ? "http://promo-server.example/Scr/" : Environment.GetEnvironmentVariable("PROMO_HOST");

        private const string promo_data_file = "promo_data.json";

        /// <summary>
        /// Set by GetIcons so only one icon download loop runs at a time; later loops wait until it
        /// clears.
        /// </summary>
        private bool downloads_in_progress = false;

        /// <summary>
        /// A flag rather than a lock: everything runs on the main thread, and it only stops one
        /// coroutine from swapping promo_set while a loop reads it.
        /// </summary>
        private bool blocking_access = false;

        /// <summary>
        /// Days between server fetches; SetNextPromoUpdate adds a random 0 to 22 hours on top.
        /// </summary>
        private float promo_set_update_interval = 1f;

        private int max_retry_efforts = 5;

        /// <summary>
        /// Bundles whose icon download has been queued but not yet cached; CacheIcon removes a
        /// bundle when its icon arrives and announces it.
        /// </summary>
        private List<string> enqueued_bundles = new List<string>();

        private List<PromoItem> promo_set = new List<PromoItem>();

        private Dictionary<string, Texture2D> icons_cache = new Dictionary<string, Texture2D>();

        /// <summary>
        /// PlayerPrefs key that holds the next allowed fetch time as a DateTime string, not the
        /// time of the last fetch.
        /// </summary>
        private static string last_promo_upd = "LastPromoUpd";

        private static string publisher = string.Empty;

        /// <summary>
        /// Shape of the server JSON and of promo_data.json; JsonUtility fills these public fields
        /// by name.
        /// </summary>
        private class PromoData
        {
            public PromoItem[] promo_set;

            public string pub;

            public PromoData(PromoItem[] promo_set, string pub)
            {
                this.promo_set = promo_set;
                this.pub = pub;
            }

            /// <summary>
            /// Declared with new rather than override, so only a reference typed as PromoData
            /// reaches this version.
            /// </summary>
            public new string ToString()
            {
                if (promo_set == null)
                {
                    return "NULL";
                }
                return "PromoData: [" + FenveFen.Utils.ConvertToString(promo_set) + " \npub=" + pub + "]";
            }
        }

        private delegate void IconLoaded(string app_bundle, Texture2D icon);

        public static event Action<PackageData> OnPackageReceived;
        public static event Action<string> OnAccAliasReceived;

        private void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
                DontDestroyOnLoad(this);
                // The folder must exist before Start reads promo_data.json or icons are written
                // into it.
                if (!Directory.Exists(GetExternalPath()))
                {
                    Directory.CreateDirectory(GetExternalPath());
                }
                CheckVersion();
            }
            else
            {
                Debug.LogWarning("Not allowed multiple instances of PromoModule");
                Destroy(base.gameObject);
            }
        }

        private void CheckVersion()
        {
            // -1 on a first install, so the cache is always reset once.
            int saved_version = PlayerPrefs.GetInt("PromoVersion", -1);
            if (saved_version < promo_version)
            {
                ClearLocalData();
                // An empty string fails to parse in LoadPromoSet, which then treats the next fetch
                // as due immediately.
                PlayerPrefs.SetString(last_promo_upd, string.Empty);
                PlayerPrefs.SetInt("PromoVersion", promo_version);
                PlayerPrefs.Save();
            }
        }

        private void ClearLocalData()
        {
            RemoveFile(GetExternalPath() + promo_data_file);
        }

        private void RemoveFile(string path)
        {
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }

        private void Start()
        {
            // Cached data runs first, so items can be shown before the network answers.
            LoadLocalResources();
            LoadPromoSet();
        }

        private void LoadLocalResources()
        {
            string path = GetExternalPath() + promo_data_file;
            if (File.Exists(path))
            {
                string data = File.ReadAllText(path);
                PromoData promoData = ParsePromoData(data);
                if (promoData != null)
                {
                    // Icons are cached before InitPromoSet runs, so those items can be announced
                    // without downloading.
                    LoadCachedIcons(promoData);
                    SetPublisher(promoData.pub);
                    InitPromoSet(promoData.promo_set);
                }
            }
        }

        private void LoadCachedIcons(PromoData data)
        {
            for (int i = 0; i < data.promo_set.Length; i++)
            {
                string app_bundle = data.promo_set[i].app_bundle;
                string path = GetIconPath(app_bundle);
                if (path != null && File.Exists(path))
                {
                    // The 300x300 size is only a placeholder; LoadImage resizes the texture to the
                    // stored PNG.
                    Texture2D icon = new Texture2D(300, 300);
                    icon.LoadImage(File.ReadAllBytes(path));
                    CacheIcon(app_bundle, icon);
                }
            }
        }

        public void LoadPromoSet(string bundle = "", int platform = -1, bool ignore_timer = false)
        {
            // With no stored value, the default is the current time, which parses back to a moment
            // no later than now; an empty or unparsable value leaves next_update at
            // DateTime.MinValue. Either way a fetch starts.
            DateTime.TryParse(PlayerPrefs.GetString(last_promo_upd, DateTime.Now.ToString()), out DateTime next_update);
            if (next_update <= DateTime.Now || ignore_timer)
            {
                // Passing ignore_timer as true forces a fetch; the bundle and platform arguments
                // go into the request when non-default.
                StartCoroutine(ReceivePromoSet(bundle, platform));
            }
        }

        private void SetPublisher(string val)
        {
            // An empty publisher from the server leaves the previous value in place and raises no
            // event.
            if (!string.IsNullOrEmpty(val))
            {
                publisher = val;
                if (debug)
                {
                    Debug.Log("PromoModule: publisher=" + val);
                }
                if (OnAccAliasReceived != null)
                {
                    OnAccAliasReceived(val);
                }
            }
        }

        private void InitPromoSet(PromoItem[] set)
        {
            List<PromoItem> list = new List<PromoItem>();
            for (int i = 0; i < set.Length; i++)
            {
                // Drops items with zero weight and, through IsAppAllowed, apps already installed
                // or this app itself.
                if (set[i].GetPromoWeight() > 0f && ServiceUtils.IsAppAllowed(set[i].app_bundle))
                {
                    list.Add(set[i]);
                }
            }
            StartCoroutine(SelectPromoItems(list));
        }

        /// <summary>
        /// Orders the items by weighted draws without replacement, so heavier items tend to come
        /// first; every item appears exactly once.
        /// </summary>
        private IEnumerator SelectPromoItems(List<PromoItem> set)
        {
            List<PromoItem> p_selection = new List<PromoItem>();
            List<float> weights = new List<float>();
            List<int> w_ind = new List<int>();
            for (int i = 0; i < set.Count; i++)
            {
                weights.Add(set[i].GetPromoWeight());
                // w_ind maps each remaining weight position back to the original index once picked
                // entries are removed. For example, weights [3,1,2]: if index 0 is drawn, the next
                // draw sees [1,2] with w_ind [1,2].
                w_ind.Add(i);
            }
            for (int j = 0; j < set.Count; j++)
            {
                if (weights.Count > 0)
                {
                    int index = WeightedRandom.RandomW(weights.ToArray());
                    p_selection.Add(set[w_ind[index]]);
                    weights.RemoveAt(index);
                    w_ind.RemoveAt(index);
                }
            }
            // Waits a frame at a time while another loop is reading promo_set, then swaps in the
            // new list.
            while (blocking_access)
            {
                yield return null;
            }
            BlockAccess(block: true);
            promo_set = p_selection;
            BlockAccess(block: false);
            // Downloads start only after promo_set holds the new items, because CacheIcon and
            // AnnounceAvailableItem look items up there.
            EnqueDownloads();
            AnnounceAvailableItems();
        }

        private void EnqueDownloads()
        {
            List<PackageInfo> list = new List<PackageInfo>();
            // If promo_set is being read elsewhere, nothing is queued on this call.
            if (!blocking_access)
            {
                BlockAccess(block: true);
                for (int i = 0; i < promo_set.Count; i++)
                {
                    string app_bundle = promo_set[i].app_bundle;
                    // A bundle already queued or downloading is not queued again.
                    if (!enqueued_bundles.Contains(app_bundle))
                    {
                        enqueued_bundles.Add(app_bundle);
                        list.Add(new PackageInfo(app_bundle, promo_set[i].icon_url));
                    }
                }
                BlockAccess(block: false);
            }
            if (list.Count > 0)
            {
                StartCoroutine(GetIcons(list));
            }
        }

        private IEnumerator GetIcons(List<PackageInfo> queue)
        {
            // Waits for any earlier icon batch, then fetches this batch one icon at a time.
            while (downloads_in_progress)
            {
                yield return null;
            }
            downloads_in_progress = true;
            for (int i = 0; i < queue.Count; i++)
            {
                yield return LoadAppIcon(queue[i], CacheIcon);
            }
            downloads_in_progress = false;
        }

        private IEnumerator LoadAppIcon(PackageInfo package_inf, IconLoaded on_complete)
        {
            Texture2D icon = null;
            using (WWW www = new WWW(package_inf.icon_url))
            {
                yield return www;
                if (string.IsNullOrEmpty(www.error))
                {
                    icon = www.texture;
                    // Icons under 100 pixels wide are destroyed and treated as failed, so no
                    // callback fires for them.
                    if (icon.width < 100f)
                    {
                        Destroy(icon);
                        icon = null;
                    }
                }
            }
            // A failed or too-small download leaves the bundle in enqueued_bundles, and it is
            // never announced.
            if (icon != null && on_complete != null)
            {
                on_complete(package_inf.app_bundle, icon);
            }
        }

        public static string GetPublisher()
        {
            return publisher;
        }

        private void SetNextPromoUpdate()
        {
            // Next fetch time is now plus one day plus Random.Range(0, 23) whole hours, which is 0
            // to 22 because the integer overload excludes its maximum. For example, a draw of 5
            // schedules the fetch 29 hours ahead.
            PlayerPrefs.SetString(last_promo_upd, DateTime.Now.AddDays(promo_set_update_interval).AddHours(UnityEngine.Random.Range(0, 23)).ToString());
            PlayerPrefs.Save();
        }

        private void BlockAccess(bool block)
        {
            blocking_access = block;
        }

        /// <summary>
        /// An empty bundle or a negative platform means this app's identifier and the current
        /// platform number are sent.
        /// </summary>
        private IEnumerator ReceivePromoSet(string b, int p)
        {
            string bundle_id = (b == string.Empty) ? ServiceUtils.GetAppBundle() : b;
            string platform = (p < 0) ? ServiceUtils.GetPlatform().ToString() : p.ToString();
            string locale = Languages.GetLanguage().ToString();
            // The hash covers the same bundle, platform and locale strings that go into the query,
            // followed by the key, so the server can check them.
            string hash = Crypto.Md5Sum(bundle_id + platform + locale + promo_key);
            string url = host + "getpromosetjson.php?bundle=" + WWW.EscapeURL(bundle_id) + "&platform=" + WWW.EscapeURL(platform) + "&locale=" + locale + "&hash=" + hash;
            if (debug)
            {
                Debug.Log("PromoModule: ReceivePromoSet " + url);
            }
            int attempts = 0;
            // The first request is made here; each retry disposes the previous one, waits 5
            // seconds and issues a new request.
            WWW www = new WWW(url);
            try
            {
                do
                {
                    if (attempts > 0)
                    {
                        yield return new WaitForSeconds(5f);
                        www.Dispose();
                        www = new WWW(url);
                    }
                    attempts++;
                    yield return www;
                }
                while (!string.IsNullOrEmpty(www.error) && attempts < max_retry_efforts);
                if (!string.IsNullOrEmpty(www.error))
                {
                    if (debug)
                    {
                        Debug.LogWarning("PromoModule: Receive PromoSet from OBTAVEL server failed: " + www.error);
                    }
                }
                else
                {
                    // The text is saved and the update timer advanced before parsing, so a
                    // response that does not parse is still stored and delays the next fetch.
                    SavePromoData(www.text);
                    if (debug)
                    {
                        Debug.Log("PromoModule: Received PromoSet: " + www.text);
                    }
                    PromoData promoData = ParsePromoData(www.text);
                    if (promoData != null)
                    {
                        SetPublisher(promoData.pub);
                        InitPromoSet(promoData.promo_set);
                    }
                }
            }
            finally
            {
                // Disposes only the last request; earlier ones were disposed before being
                // replaced.
                www.Dispose();
            }
        }

        /// <summary>
        /// Editor context-menu helper that logs the JSON shape PromoData serializes to.
        /// </summary>
        [ContextMenu("test")]
        private void test()
        {
            PromoData oPromoSet = new PromoData(new PromoItem[3], "pub_acc");
            Debug.Log(JsonUtility.ToJson(oPromoSet));
        }

        private PromoData ParsePromoData(string raw_set)
        {
            // Null or empty input yields null, which every caller checks before using the result.
            if (string.IsNullOrEmpty(raw_set))
            {
                return null;
            }
            try
            {
                return JsonUtility.FromJson<PromoData>(raw_set);
            }
            catch (Exception ex)
            {
                Debug.LogError("PromoModule: ParsePromoSet failed: " + ex.Message);
                return null;
            }
        }

        private void SavePromoData(string data)
        {
            // An empty body writes nothing and leaves the timer alone, so the next LoadPromoSet
            // call fetches again.
            if (data.Length > 0)
            {
                if (!Directory.Exists(GetExternalPath()))
                {
                    Directory.CreateDirectory(GetExternalPath());
                }
                File.WriteAllText(GetExternalPath() + promo_data_file, data);
                SetNextPromoUpdate();
            }
        }

        private void CacheIcon(string bundle, Texture2D icon)
        {
            // Only the first icon for a bundle is kept and saved; later ones for the same bundle
            // are ignored.
            if (!icons_cache.ContainsKey(bundle))
            {
                SaveIcon(icon, bundle);
                icons_cache.Add(bundle, icon);
                // Icons loaded from disk at startup are not in enqueued_bundles, so they are
                // cached without an announcement here.
                if (enqueued_bundles.Remove(bundle))
                {
                    AnnounceAvailableItem(bundle);
                }
            }
        }

        private void AnnounceAvailableItem(string bundle)
        {
            // Returns nothing if the bundle is no longer in the current promo_set, for example
            // after a newer list replaced it.
            PromoItem promoItem = promo_set.Find((PromoItem X) => X.app_bundle == bundle);
            if (promoItem != null)
            {
                AnnounceAvailablePackage(promoItem);
            }
        }

        private void AnnounceAvailablePackage(PromoItem p_item)
        {
            // Null when the item has no cached icon, so items without icons are never sent to
            // listeners.
            PackageData packageData = GetPackageData(p_item);
            if (packageData != null && PromoModule.OnPackageReceived != null)
            {
                PromoModule.OnPackageReceived(packageData);
            }
        }

        private void AnnounceAvailableItems()
        {
            // Skipped entirely, with no retry, if promo_set is being read elsewhere at that
            // moment.
            if (!blocking_access)
            {
                BlockAccess(block: true);
                for (int i = 0; i < promo_set.Count; i++)
                {
                    AnnounceAvailablePackage(promo_set[i]);
                }
                BlockAccess(block: false);
            }
        }

        /// <summary>
        /// Returns up to required_items entries that have icons, in promo_set order; it returns an
        /// empty array if access is blocked.
        /// </summary>
        public PackageData[] GetPromoItems(int required_items)
        {
            List<PackageData> list = new List<PackageData>();
            if (!blocking_access)
            {
                BlockAccess(block: true);
                for (int i = 0; i < promo_set.Count; i++)
                {
                    PackageData packageData = GetPackageData(promo_set[i]);
                    if (packageData != null && packageData.app_icon != null)
                    {
                        list.Add(packageData);
                    }
                    // The count is checked after every item, including ones skipped for having no
                    // icon.
                    if (list.Count == required_items)
                    {
                        break;
                    }
                }
                BlockAccess(block: false);
            }
            return list.ToArray();
        }

        private PackageData GetPackageData(PromoItem p_item)
        {
            if (icons_cache.ContainsKey(p_item.app_bundle))
            {
                return new PackageData(p_item, icons_cache[p_item.app_bundle]);
            }
            return null;
        }

        private void SaveIcon(Texture2D icon, string app_bundle)
        {
            string path = GetIconPath(app_bundle);
            if (path != null)
            {
                File.WriteAllBytes(path, icon.EncodeToPNG());
            }
        }

        private string GetIconPath(string app_bundle)
        {
            // Both paths go through GetFullPath so the prefix test compares normalized absolute
            // paths.
            string basePath = Path.GetFullPath(GetExternalPath());
            string path = Path.GetFullPath(Path.Combine(basePath, app_bundle + ".png"));
            // A bundle name that resolves outside the storage folder, such as one containing "..",
            // gives null, and callers then neither read nor write the icon.
            return path.StartsWith(basePath, StringComparison.Ordinal) ? path : null;
        }

        private string GetExternalPath()
        {
            return Application.persistentDataPath + "/OBTAVELPromo/";
        }
    }
}
