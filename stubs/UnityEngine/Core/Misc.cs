// Stand-in for UnityEngine's Time, Debug, Screen, Application, PlayerPrefs, Camera, Light and SceneManagement (Unity engine, not available here).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        internal static double timeD, unscaledD;
        static float dt = EngineHost.FrameTime;
        public static float timeScale = 1f;
        public static float time { get { return (float)timeD; } }
        public static float deltaTime { get { return dt; } }
        /// <summary>
        /// Both delta times come from the fixed EngineHost.FrameTime, not from measured wall-clock
        /// time as in Unity, so every frame reports the same step.
        /// </summary>
        public static float unscaledDeltaTime { get { return EngineHost.FrameTime; } }
        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            dt = EngineHost.FrameTime * Math.Max(0f, timeScale);
            timeD += dt;
            unscaledD += EngineHost.FrameTime;
            frameCount++;
        }
        internal static void Clear() { timeD = unscaledD = 0; dt = EngineHost.FrameTime; timeScale = 1f; frameCount = 0; }
    }

    public static class Debug
    {
        static string Text(object message) { return message == null ? "Null" : message.ToString(); }
        public static void Log(object message) { EngineHost.Print(Text(message)); }
        public static void LogWarning(object message) { EngineHost.Print("warning: " + Text(message)); }
        public static void LogError(object message) { EngineHost.Print("error: " + Text(message)); }
        public static void LogException(Exception exception) { LogError(exception); }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        /// <summary>
        /// The screen size is fixed in this stub, unlike Unity, which reports the actual window or
        /// display size.
        /// </summary>
        public static int width { get { return 1920; } }
        public static int height { get { return 1080; } }
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class Application
    {
        static string dataPath;
        /// <summary>
        /// The identifier is a fixed string here, unlike Unity, which returns the bundle identifier
        /// set in the player settings.
        /// </summary>
        public static string identifier { get { return "com.example.festival"; } }
        public static string persistentDataPath { get { if (dataPath == null) SetDataPath(null); return dataPath; } }

        internal static void SetDataPath(string path)
        {
            if (string.IsNullOrEmpty(path)) path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
            if (string.IsNullOrEmpty(path))
            {
                string baseDir = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                path = Path.Combine(string.IsNullOrEmpty(baseDir) ? Path.GetTempPath() : baseDir, "festival-game");
            }
            Directory.CreateDirectory(path);
            dataPath = path;
        }
    }

    // Kept in memory; Save writes them to PlayerPrefs.json in Application.persistentDataPath (values typed by a prefix).
    public static class PlayerPrefs
    {
        static Dictionary<string, string> prefs;
        static Dictionary<string, string> Prefs { get { if (prefs == null) Load(); return prefs; } }
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        internal static void Load()
        {
            prefs = new Dictionary<string, string>();
            if (File.Exists(FilePath))
                prefs = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) ?? prefs;
        }
        public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs)); }

        static bool TryGet(string key, char type, out string value)
        {
            value = null;
            if (!Prefs.TryGetValue(key, out string raw) || raw.Length < 2 || raw[0] != type) return false;
            value = raw.Substring(2);
            return true;
        }
        public static void SetInt(string key, int value) { Prefs[key] = "i:" + value.ToString(CultureInfo.InvariantCulture); }
        public static void SetString(string key, string value) { Prefs[key] = "s:" + (value ?? ""); }
        public static int GetInt(string key, int defaultValue = 0)
        { return TryGet(key, 'i', out string v) ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue; }
        public static string GetString(string key, string defaultValue = "")
        { return TryGet(key, 's', out string v) ? v : defaultValue; }
        public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
        public static void DeleteAll() { Prefs.Clear(); }
    }

    public sealed class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;

        public static Camera main
        {
            get
            {
                foreach (Component c in Engine.components)
                    if (c is Camera cam && cam.Alive && cam.enabled && cam.go.activeInHierarchy && cam.go.tag == "MainCamera") return cam;
                return null;
            }
        }
        public float aspect { get { return (float)Screen.width / Screen.height; } }

        // The world rectangle (xy) the camera sees.
        internal Rect ViewRect
        {
            get
            {
                // Only the camera's position is used. The rotation that Unity applies is ignored
                // here, and the view is always treated as orthographic whatever the orthographic
                // field holds.
                Vector3 p = transform.position;
                float h = orthographicSize, w = h * aspect;
                return new Rect(p.x - w, p.y - h, 2f * w, 2f * h);
            }
        }
        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            Rect r = ViewRect;
            return new Vector3(r.x + s.x / Screen.width * r.width, r.y + s.y / Screen.height * r.height, transform.position.z + s.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Rect r = ViewRect;
            return new Vector3((w.x - r.x) / r.width * Screen.width, (w.y - r.y) / r.height * Screen.height, w.z - transform.position.z);
        }
    }

    public sealed class Light : Behaviour { }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        // Carried out at the end of the current frame, or at once when called by the host outside a frame.
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { Engine.LoadScene(sceneName, mode); }
        public static Scene GetActiveScene() { return new Scene { name = Engine.activeScene }; }
    }
}
