/*
 * Static helpers for reading remote parameters. The string lookup logs each result through
 * DebugLog, and the boolean lookup parses that string, falling back to the caller's default.
 */
using UnityEngine;

namespace FenveFen
{
    public static class FirebaseManager
    {
        private static bool debug_mode = false;

        private const string db_connect_interval_param = "FIREBASE_DB_CONNECT_INTERVAL";
        private const int DEFAULT_CONNECT_LIMIT = 120;

        public static event System.Action OnRemoteConfigUpdated;

        public static void Init()
        {
        }

        public static string GetRemoteParam(string key)
        {
            string value = string.Empty;
            DebugLog("Got value for " + key + ": \"" + value + "\"");

            return value;
        }

        public static bool GetRemoteParamBool(string key, bool default_val)
        {
            string val_s = GetRemoteParam(key);
            bool val;
            // Here GetRemoteParam yields an empty string, so TryParse fails and default_val is
            // returned; only "true" or "false" (any case) would parse.
            if (!bool.TryParse(val_s, out val))
                val = default_val;
            return val;
        }

        public static void FetchData()
        {
        }

        private static void DebugLog(string s)
        {
            // The class-name prefix lets these lines be filtered in the Unity console.
            if (debug_mode) Debug.Log("FirebaseManager: " + s);
        }
    }
}
