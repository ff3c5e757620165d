// Stand-in for UnityEngine's Input and KeyCode (Unity engine, not available here).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Escape = 27,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        F12 = 293,
    }

    // State set by the host between frames; press/release edges are kept until a frame sees them.
    public static class Input
    {
        sealed class Button { public bool held, pendingDown, pendingUp, down, up; }
        static readonly Button mouse = new Button();
        static readonly Dictionary<KeyCode, Button> keys = new Dictionary<KeyCode, Button>();
        static Vector3 pointer;

        public static Vector3 mousePosition { get { return pointer; } }
        /// <summary>
        /// Only button 0 is tracked in this stub, so buttons 1 and 2 always report false. Unity
        /// reports the right and middle mouse buttons for those.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouse.down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && mouse.up; }
        public static bool GetMouseButton(int button) { return button == 0 && (mouse.held || mouse.down); }
        public static bool GetKeyDown(KeyCode key) { return keys.TryGetValue(key, out Button b) && b.down; }

        static void Set(Button b, bool held)
        {
            if (held && !b.held) b.pendingDown = true;
            if (!held && b.held) b.pendingUp = true;
            b.held = held;
        }
        static void Begin(Button b)
        {
            b.down = b.pendingDown; b.pendingDown = false;
            b.up = !b.down && b.pendingUp;
            if (b.up) b.pendingUp = false;
        }

        internal static void SetPointer(Vector3 position, bool held) { pointer = position; Set(mouse, held); }
        internal static void SetKey(KeyCode key, bool held)
        {
            if (!keys.TryGetValue(key, out Button b)) keys[key] = b = new Button();
            Set(b, held);
        }
        internal static void BeginFrame()
        {
            Begin(mouse);
            foreach (Button b in keys.Values) Begin(b);
        }
        internal static void Clear()
        {
            mouse.held = mouse.pendingDown = mouse.pendingUp = mouse.down = mouse.up = false;
            keys.Clear();
            pointer = Vector3.zero;
        }
    }
}
