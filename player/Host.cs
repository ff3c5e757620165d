/*
 * Turns a game run into a scriptable session. Boot looks through the Player.Scenes classes by
 * reflection and registers each public static Build under its class name, wrapped so that the main
 * camera is added first. It then loads InitScene and, if asked, StartScene. Execute splits one
 * text line into a verb and its arguments and hands them to private helpers that act on the loaded
 * scene. Click, drag and press turn an object into a screen point through Camera.main, feed it to
 * EngineHost.SetPointer, and call EngineHost.Frame between pointer changes so each change lands on
 * its own frame.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// Does the host's part: boots InitScene, registers the scene builders and carries out the
    /// typed commands.
    /// </summary>
    public static class Host
    {
        const int DragFrames = 10;

        /// <summary>
        /// A fresh engine: prefs (for tests) runs before InitScene loads; start then loads StartScene.
        /// </summary>
        public static void Boot(string dataPath = null, Action prefs = null, bool start = true)
        {
            // Reset runs first, so the scene registrations and the prefs callback below come after
            // it.
            EngineHost.Reset(dataPath);
            foreach (Type type in typeof(Host).Assembly.GetTypes().Where(t => t.Namespace == "Player.Scenes"))
            {
                // With these flags GetMethod finds only a public static Build, and classes without
                // one are skipped; the method is invoked with no arguments, so it must take none.
                MethodInfo build = type.GetMethod("Build", BindingFlags.Public | BindingFlags.Static);
                // The foreach variable is fresh on each pass, so each lambda calls its own class's
                // Build; the camera is made first so Camera.main exists for the scene's objects
                // and for ScreenPoint.
                if (build != null)
                    EngineHost.RegisterScene(type.Name, () => { Kit.MainCamera(); build.Invoke(null, null); });
            }
            prefs?.Invoke();
            SceneManager.LoadScene("InitScene");
            EngineHost.Frame();
            // StartScene is loaded only when the class Player.Scenes.StartScene resolves, the same
            // test the scene command uses.
            if (start && Type.GetType("Player.Scenes.StartScene") != null)
                SceneManager.LoadScene("StartScene");
        }

        /// <summary>
        /// Carries out one typed command; false on quit.
        /// </summary>
        public static bool Execute(string line)
        {
            // Splitting on spaces with empty entries removed treats a run of spaces as one, so
            // "click   Bunch_0" gives two words; tabs inside the line are not separators.
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return true;
            // The rest of the words are rejoined with single spaces, so "press 1.5  -2" gives arg
            // "1.5 -2"; with only one word, arg stays null, which the when guards below test.
            string arg = words.Length > 1 ? string.Join(" ", words.Skip(1)) : null;
            switch (words[0])
            {
                case "quit":
                    return false;
                // A case whose when guard fails falls through to default, so "scene" alone or
                // "wait abc" prints the usage text.
                case "scene" when arg != null:
                    if (Type.GetType("Player.Scenes." + arg) == null)
                        Say("no scene " + arg);
                    else
                    {
                        SceneManager.LoadScene(arg);
                        EngineHost.Frame();
                    }
                    break;
                case "wait" when float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds):
                    EngineHost.Run(seconds);
                    break;
                case "click" when arg != null:
                    Click(arg);
                    break;
                case "look" when arg != null:
                    Look(arg);
                    break;
                // Exactly three words are needed, so neither object name may contain a space.
                case "drag" when words.Length == 3:
                    Drag(words[1], words[2]);
                    break;
                case "press" when arg != null:
                    Press(arg);
                    break;
                // The release happens where the pointer is now, Input.mousePosition, with the
                // button up.
                case "release":
                    EngineHost.SetPointer(Input.mousePosition, false);
                    EngineHost.Frame();
                    break;
                case "key" when words.Length == 2:
                    // Enum.TryParse here is case-sensitive and also accepts a plain number, such
                    // as "key 32".
                    if (!Enum.TryParse(words[1], out KeyCode key))
                    {
                        Say("no key " + words[1]);
                        break;
                    }
                    // Key down and key up are separated by one Frame call, so the key is held for
                    // exactly one frame.
                    EngineHost.SetKey(key, true);
                    EngineHost.Frame();
                    EngineHost.SetKey(key, false);
                    EngineHost.Frame();
                    break;
                default:
                    Say("unknown command: " + line.Trim() + " (scene NAME, wait SECONDS, click OBJECT, look OBJECT, drag OBJECT TARGET, press OBJECT|X Y, release, key KEYCODE, quit)");
                    break;
            }
            // Every command except quit returns true, including unknown and failed ones, so the
            // input loop keeps going.
            return true;
        }

        static void Say(string text)
        {
            EngineHost.Output(text);
        }

        /// <summary>
        /// GameObject.Find only sees active objects and returns a single one when names repeat; a
        /// miss is reported and null is returned for the caller to stop on.
        /// </summary>
        static GameObject Find(string name)
        {
            GameObject found = GameObject.Find(name);
            if (found == null)
                Say("no object " + name);
            return found;
        }

        /// <summary>
        /// The screen point over an object: its collider's centre, else its position.
        /// </summary>
        static Vector3 ScreenPoint(GameObject target)
        {
            // A 2D collider wins over a 3D one, which wins over the transform; for example a
            // Kit.Clickable at (2, -3) gives bounds centre (2, -3, 0), which is then projected
            // through Camera.main, so that camera must exist.
            Collider2D collider2D = target.GetComponent<Collider2D>();
            Collider collider = target.GetComponent<Collider>();
            Vector3 world = collider2D != null ? collider2D.bounds.center : collider != null ? collider.bounds.center : target.transform.position;
            return Camera.main.WorldToScreenPoint(world);
        }

        static void Click(string name)
        {
            GameObject target = Find(name);
            if (target == null)
                return;
            // A UI Button or Toggle is clicked through its pointer-click handler.
            IPointerClickHandler[] handlers = target.GetComponents<IPointerClickHandler>();
            // Handlers are called directly with event data that has no EventSystem, so no pointer
            // goes down; objects without handlers get a real press and release instead.
            if (handlers.Length > 0)
            {
                foreach (IPointerClickHandler handler in handlers)
                    handler.OnPointerClick(new PointerEventData(null));
            }
            else
            {
                EngineHost.SetPointer(ScreenPoint(target), true);
                EngineHost.Frame();
                // The point is worked out again for the release because the object may have moved
                // during the frame in between.
                EngineHost.SetPointer(ScreenPoint(target), false);
            }
            // This last Frame runs after both branches, so the click's effects are processed
            // before the next command.
            EngineHost.Frame();
        }

        /// <summary>
        /// Prints each active object of that name: its world position and the sprite it shows.
        /// </summary>
        static void Look(string name)
        {
            // FindObjectsOfType returns only active objects; unlike Find, it reports every object
            // with the name, one line each.
            GameObject[] found = UnityEngine.Object.FindObjectsOfType<GameObject>().Where(g => g.name == name).ToArray();
            if (found.Length == 0)
                Say("no object " + name);
            foreach (GameObject go in found)
            {
                SpriteRenderer renderer = go.GetComponent<SpriteRenderer>();
                Image image = go.GetComponent<Image>();
                // A SpriteRenderer's sprite is preferred over a UI Image's; a line reads like
                // "Bunch_0 at -1 -3 shows Bunch_0", with at most two decimals, so 2.333 prints as
                // 2.33.
                Sprite sprite = renderer != null ? renderer.sprite : image != null ? image.sprite : null;
                Vector3 at = go.transform.position;
                Say(string.Format(CultureInfo.InvariantCulture, "{0} at {1:0.##} {2:0.##} shows {3}", name, at.x, at.y, sprite != null ? sprite.name : "no sprite"));
            }
        }

        static void Drag(string name, string targetName)
        {
            GameObject from = Find(name), to = Find(targetName);
            if (from == null || to == null)
                return;
            Vector3 start = ScreenPoint(from), end = ScreenPoint(to);
            EngineHost.SetPointer(start, true);
            EngineHost.Frame();
            // The drag takes twelve frames in all: a press at the start, ten steps with i/10 as
            // the fraction (the last one reaching the end exactly), then the release; going from x
            // 100 to 300, the first step is at 120.
            for (int i = 1; i <= DragFrames; i++)
            {
                EngineHost.SetPointer(Vector3.Lerp(start, end, (float)i / DragFrames), true);
                EngineHost.Frame();
            }
            EngineHost.SetPointer(end, false);
            EngineHost.Frame();
        }

        /// <summary>
        /// Holds the pointer on an object or at world coordinates X Y.
        /// </summary>
        static void Press(string arg)
        {
            string[] xy = arg.Split(' ');
            Vector3 point;
            // Two numbers are read as world coordinates at z 0; anything else, such as "1 x", is
            // looked up whole as an object name.
            if (xy.Length == 2 && float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
                && float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float y))
                point = Camera.main.WorldToScreenPoint(new Vector3(x, y, 0));
            else
            {
                GameObject target = Find(arg);
                if (target == null)
                    return;
                point = ScreenPoint(target);
            }
            // The pointer stays down after this; the release command lifts it.
            EngineHost.SetPointer(point, true);
            EngineHost.Frame();
        }
    }
}
