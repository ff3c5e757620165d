// Stand-in for the Unity editor/player that drives the engine: the host's entry points (Unity engine, not available here).
using System;

namespace UnityEngine
{
    public static class EngineHost
    {
        public const float FrameTime = 1f / 60f;

        // Printed lines (Debug.Log, scene loads, sounds). Default: Console.WriteLine.
        public static Action<string> Output = Console.WriteLine;

        // Raised by Reset after the engine is cleared; other stand-ins clear their static state here.
        public static event Action Resetting;

        // Raised once per frame after LateUpdate and end-of-frame coroutines, before pending destroys (for the media part).
        internal static event Action FrameEnd;

        // Fresh engine: all objects gone silently, time 0, input cleared, scene builders cleared,
        // PlayerPrefs reloaded from dataPath (null = env GAME_DATA_PATH, else a default folder).
        public static void Reset(string dataPath)
        {
            Engine.Clear();
            Time.Clear();
            Input.Clear();
            Hits.Clear();
            Random.InitState(Environment.TickCount);
            Application.SetDataPath(dataPath);
            PlayerPrefs.Load();
            Resetting?.Invoke();
        }

        public static void RegisterScene(string name, Action build) { Engine.RegisterScene(name, build); }

        // One frame at a fixed 1/60 s (scaled by Time.timeScale).
        public static void Frame() { Engine.Frame(); }

        // Frames until that much unscaled time has passed.
        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / FrameTime - 1e-3);
            for (int i = 0; i < frames; i++) Engine.Frame();
        }

        public static void SetPointer(Vector3 screenPosition, bool held) { Input.SetPointer(screenPosition, held); }
        public static void SetKey(KeyCode key, bool held) { Input.SetKey(key, held); }

        internal static void Print(string line) { (Output ?? Console.WriteLine)(line); }
        internal static void RaiseFrameEnd() { FrameEnd?.Invoke(); }

        // Sends a message (e.g. OnBecameVisible) to every script on the object, as Unity does.
        internal static void SendToObject(GameObject target, string message) { if (target) Engine.SendToObject(target, message, null, true); }
    }
}
