// Stand-in for the Unity engine's player loop: object registry, lifecycle messages, coroutines, Instantiate/Destroy and scene loading (Unity engine, not available here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly List<KeyValuePair<Object, double>> pendingDestroy = new List<KeyValuePair<Object, double>>();
        static readonly List<KeyValuePair<string, SceneManagement.LoadSceneMode>> pendingLoads = new List<KeyValuePair<string, SceneManagement.LoadSceneMode>>();
        static readonly Dictionary<(Type, string, Type), MethodInfo> methods = new Dictionary<(Type, string, Type), MethodInfo>();
        internal static GameObject creatingOwner;
        internal static int suspend;          // > 0 while a scene builder runs or a clone is assembled
        internal static bool inFrame, inEndOfFrame;
        internal static string activeScene = "";

        internal static void Clear()
        {
            foreach (GameObject g in objects) g.destroyed = true;
            foreach (Component c in components) c.destroyed = true;
            objects.Clear(); components.Clear(); coroutines.Clear(); builders.Clear();
            pendingDestroy.Clear(); pendingLoads.Clear();
            suspend = 0; inFrame = inEndOfFrame = loading = false; activeScene = ""; creatingOwner = null;
        }

        // ---- objects and components ----
        internal static void Register(GameObject g)
        {
            objects.Add(g);
            CreateComponent(g, typeof(Transform));
        }

        internal static Component CreateComponent(GameObject g, Type type)
        {
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract) throw new ArgumentException("AddComponent: " + type + " is not a component type");
            if (typeof(Transform).IsAssignableFrom(type) && g.transform != null && type.IsInstanceOfType(g.transform)) return g.transform;
            GameObject prev = creatingOwner;
            creatingOwner = g;
            Component c;
            try { c = (Component)Activator.CreateInstance(type, true); }
            catch (TargetInvocationException e) { throw e.InnerException; }
            finally { creatingOwner = prev; }
            c.go = g;
            if (c is Transform t)
            {
                Transform old = g.transform;
                if (old != null) { t.TakeOver(old); old.destroyed = true; g.components[0] = t; components.Remove(old); }
                else g.components.Insert(0, t);
                g.transform = t;
            }
            else g.components.Add(c);
            components.Add(c);
            return c;
        }

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            if (type == typeof(GameObject) || type == typeof(Object))
                foreach (GameObject g in objects.ToArray()) if (g.Alive && g.activeInHierarchy) yield return g;
            foreach (Component c in components.ToArray())
                if (type.IsInstanceOfType(c) && c.Alive && c.go.activeInHierarchy) yield return c;
        }

        // ---- messages ----
        internal static MethodInfo FindMethod(Type type, string name, Type arg)
        {
            var key = (type, name, arg);
            if (methods.TryGetValue(key, out MethodInfo found)) return found;
            MethodInfo best = null;
            for (Type t = type; t != null && best == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 1 && arg != null && ps[0].ParameterType.IsAssignableFrom(arg)) { best = m; break; }
                    if (ps.Length == 0 && best == null) best = m;
                }
            methods[key] = best;
            return best;
        }

        internal static void Call(Component c, MethodInfo m, object[] args)
        {
            object r;
            try { r = m.Invoke(c, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return; }
            // Any message method that returns an IEnumerator is run as a coroutine here, Update
            // included; Unity reports a script error for an Update written as a coroutine instead
            // of running it.
            if (r is IEnumerator routine && c is MonoBehaviour mb && mb.Alive) StartCoroutine(mb, routine);
        }

        internal static void Send(Component c, string name, object arg = null)
        {
            MethodInfo m = FindMethod(c.GetType(), name, arg == null ? null : arg.GetType());
            if (m != null) Call(c, m, m.GetParameters().Length == 0 ? null : new[] { arg });
        }

        // Sends to every awoken component on the object (includeDisabled: also disabled behaviours, as Unity's messages do).
        internal static void SendToObject(GameObject g, string name, object arg, bool includeDisabled)
        {
            foreach (Component c in g.components.ToArray())
                if (c.Alive && c.awoken && (includeDisabled || c.live)) Send(c, name, arg);
        }

        // ---- lifecycle ----
        internal static void Refresh(Component c)
        {
            if (suspend > 0 || !c.Alive || !c.go.Alive) return;
            bool active = c.go.activeInHierarchy;
            if (active && !c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake");
                if (!c.Alive) return;
                active = c.go.activeInHierarchy;
            }
            bool should = active && c.MessagesEnabled;
            if (should && !c.live) { c.live = true; Send(c, "OnEnable"); }
            else if (!should && c.live) { c.live = false; Send(c, "OnDisable"); }
            if (!active && c is MonoBehaviour mb) StopCoroutines(mb);
        }

        internal static void RefreshTree(GameObject g)
        {
            if (suspend > 0 || !g.Alive) return;
            foreach (Component c in g.components.ToArray()) Refresh(c);
            foreach (Transform t in g.transform.children.ToArray()) RefreshTree(t.go);
        }

        internal static void RefreshAll()
        {
            foreach (Component c in components.ToArray()) Refresh(c);
        }

        // ---- destroy ----
        internal static void ScheduleDestroy(Object o, float delay)
        {
            pendingDestroy.Add(new KeyValuePair<Object, double>(o, delay > 0f ? Time.timeD + delay : double.NegativeInfinity));
        }

        internal static void DestroyNow(Object o, bool messages)
        {
            if (!o.Alive) return;
            if (o is GameObject g)
            {
                List<GameObject> tree = new List<GameObject>();
                Collect(g, tree);
                if (messages)
                {
                    foreach (GameObject x in tree) foreach (Component c in x.components.ToArray())
                            if (c.Alive && c.live) { c.live = false; Send(c, "OnDisable"); }
                    foreach (GameObject x in tree) foreach (Component c in x.components.ToArray())
                            if (c.Alive && c.awoken) Send(c, "OnDestroy");
                }
                if (!g.Alive) return;
                foreach (GameObject x in tree)
                {
                    foreach (Component c in x.components) { c.destroyed = true; if (c is MonoBehaviour mb) StopCoroutines(mb); }
                    x.destroyed = true;
                }
                Transform p = g.transform.parentT;
                if (p != null) { p.children.Remove(g.transform); g.transform.parentT = null; }
            }
            else if (o is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
            }
            else if (o is Component c)
            {
                if (messages && c.live) { c.live = false; Send(c, "OnDisable"); }
                if (messages && c.awoken) Send(c, "OnDestroy");
                c.destroyed = true;
                c.go.components.Remove(c);
                if (c is MonoBehaviour mb) StopCoroutines(mb);
            }
            else o.destroyed = true;
        }

        static void Collect(GameObject g, List<GameObject> into)
        {
            into.Add(g);
            foreach (Transform t in g.transform.children.ToArray()) Collect(t.go, into);
        }

        // ---- instantiate ----
        internal static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            if ((object)original == null || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.go;
            if (src == null)
            {
                Object copy = original.CloneShallow();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject clone;
            suspend++;
            try
            {
                clone = CloneTree(src, map);
                foreach (KeyValuePair<Object, Object> kv in map)
                    if (kv.Key is Component a && !(a is Transform && a.GetType() == typeof(Transform))) CopyFields(a, (Component)kv.Value, map);
                clone.name = src.name + "(Clone)";
                Transform ct = clone.transform;
                if (position.HasValue)
                {
                    if (parent != null) ct.SetParent(parent, false);
                    ct.position = position.Value;
                    ct.rotation = rotation.Value;
                }
                else if (parent != null) ct.SetParent(parent, worldStays);
                else { ct.localPosition = src.transform.position; ct.localRotation = src.transform.rotation; ct.localScale = src.transform.lossyScale; }
            }
            finally { suspend--; }
            RefreshTree(clone);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            GameObject g = new GameObject(src.name);
            g.tag = src.tag; g.layer = src.layer; g.activeFlag = src.activeFlag;
            map[src] = g;
            foreach (Component c in src.components)
                if (c.Alive) map[c] = CreateComponent(g, c.GetType());
            Transform st = src.transform, gt = g.transform;
            gt.localPosition = st.localPosition; gt.localRotation = st.localRotation; gt.localScale = st.localScale;
            foreach (Transform child in st.children)
            {
                GameObject cg = CloneTree(child.go, map);
                cg.transform.parentT = gt;
                gt.children.Add(cg.transform);
            }
            return g;
        }

        static readonly Type[] coreTypes = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform) };

        static void CopyFields(Component a, Component b, Dictionary<Object, Object> map)
        {
            if (a is Behaviour ba) ((Behaviour)b).enabledFlag = ba.enabledFlag;
            for (Type t = a.GetType(); t != null && Array.IndexOf(coreTypes, t) < 0; t = t.BaseType)
                CopyDeclared(t, a, b, map, 0);
        }

        static void CopyDeclared(Type t, object a, object b, Dictionary<Object, Object> map, int depth)
        {
            bool engineType = t.Assembly == typeof(Object).Assembly;
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                if (!engineType && (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || !Serializable(f.FieldType))) continue;
                f.SetValue(b, CopyValue(f.GetValue(a), map, depth + 1));
            }
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (t.IsValueType && t.Assembly == typeof(Object).Assembly) return true;
            return UserSerializable(t);
        }

        static bool UserSerializable(Type t)
        {
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t)
                && (t.Namespace == null || !t.Namespace.StartsWith("System"));
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out Object r) ? r : o;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || depth > 10) return v;
            if (v is Array arr)
            {
                Type et = t.GetElementType();
                if (et.IsPrimitive || et.IsEnum || (et.IsValueType && et.Assembly == typeof(Object).Assembly)) return arr.Clone();
                Array na = Array.CreateInstance(et, arr.Length);
                for (int i = 0; i < arr.Length; i++) na.SetValue(CopyValue(arr.GetValue(i), map, depth + 1), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList nl = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) nl.Add(CopyValue(e, map, depth + 1));
                return nl;
            }
            if (t.IsValueType && t.Assembly == typeof(Object).Assembly) return v;
            if (!UserSerializable(t)) return v;
            object copy = t.IsValueType ? v : JsonUtility.New(t);
            for (Type bt = t; bt != null && bt != typeof(object) && bt != typeof(ValueType); bt = bt.BaseType) CopyDeclared(bt, v, copy, map, depth);
            return copy;
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            // A null routine is only logged and gives null here; Unity's
            // MonoBehaviour.StartCoroutine throws a NullReferenceException for it.
            if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
            if (!owner.Alive || !owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(owner, routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines) if ((object)co.owner == owner) co.done = true;
        }

        static void Step(Coroutine co)
        {
            co.waitCo = null; co.waitCustom = null; co.waitEof = false; co.waitTime = double.NegativeInfinity;
            while (!co.done)
            {
                if (co.stack.Count == 0) { Finish(co); return; }
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(co); return; }
                if (co.done) return;
                if (!more) { co.stack.Pop(); continue; }
                object y = top.Current;
                co.waitFrame = Time.frameCount + 1;
                if (y is WaitForSeconds w) co.waitTime = Time.timeD + w.seconds - 1e-6;
                else if (y is WaitForEndOfFrame) { co.waitEof = true; co.waitFrame = inFrame && !inEndOfFrame ? Time.frameCount : Time.frameCount + 1; }
                else if (y is Coroutine c) { if (!c.done) { co.waitCo = c; c.waiters.Add(co); } }
                else if (y is CustomYieldInstruction cy) { if (cy.keepWaiting) co.waitCustom = cy; }
                else if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                return;
            }
        }

        static void Finish(Coroutine co)
        {
            co.done = true;
            foreach (Coroutine w in co.waiters.ToArray())
                if (w.waitCo == co && !w.done && w.owner.Alive) Step(w);
            co.waiters.Clear();
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            if (co.done || co.waitEof != endOfFrame || co.waitCo != null) return false;
            if (co.waitCustom != null) { if (co.waitCustom.keepWaiting) return false; co.waitCustom = null; return true; }
            return Time.frameCount >= co.waitFrame && Time.timeD >= co.waitTime;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
                if (Ready(co, endOfFrame)) Step(co);
        }

        // ---- frame ----
        internal static void Frame()
        {
            inFrame = true;
            try
            {
                Time.Advance();
                foreach (Component c in components.ToArray())
                    if (c.Alive && c.live && !c.started) { c.started = true; Send(c, "Start"); }
                Input.BeginFrame();
                Hits.MouseEvents();
                foreach (Component c in components.ToArray())
                    if (c.Alive && c.live && c.started) Send(c, "Update");
                RunCoroutines(false);
                Hits.Step();
                foreach (Component c in components.ToArray())
                    if (c.Alive && c.live && c.started) Send(c, "LateUpdate");
                inEndOfFrame = true;
                RunCoroutines(true);
                EngineHost.RaiseFrameEnd();
                inEndOfFrame = false;
                for (int i = 0; i < pendingDestroy.Count; i++)
                    if (pendingDestroy[i].Value <= Time.timeD) { Object o = pendingDestroy[i].Key; pendingDestroy.RemoveAt(i--); DestroyNow(o, true); }
                LoadPending();
                objects.RemoveAll(g => g.destroyed);
                components.RemoveAll(c => c.destroyed);
                coroutines.RemoveAll(c => c.done);
            }
            finally { inFrame = inEndOfFrame = false; }
        }

        // ---- scenes ----
        internal static void RegisterScene(string name, Action build)
        {
            builders[name] = build;
        }

        internal static void LoadScene(string name, SceneManagement.LoadSceneMode mode)
        {
            pendingLoads.Add(new KeyValuePair<string, SceneManagement.LoadSceneMode>(name, mode));
            // Outside a frame the scene is built at once, so code right after the call already
            // sees it; Unity's SceneManager.LoadScene never loads immediately and completes the
            // load in the next frame.
            if (!inFrame && !loading) LoadPending();
        }

        static bool loading;
        static void LoadPending()
        {
            loading = true;
            try { while (pendingLoads.Count > 0) { var l = pendingLoads[0]; pendingLoads.RemoveAt(0); LoadNow(l.Key, l.Value); } }
            finally { loading = false; }
        }

        static void LoadNow(string name, SceneManagement.LoadSceneMode mode)
        {
            if (name == null || !builders.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            if (mode == SceneManagement.LoadSceneMode.Single)
            {
                foreach (GameObject g in objects.ToArray())
                    if (g.Alive && g.transform.parentT == null && !g.keep) DestroyNow(g, true);
                objects.RemoveAll(g => g.destroyed);
                components.RemoveAll(c => c.destroyed);
                activeScene = name;
            }
            EngineHost.Print("scene " + name);
            suspend++;
            try { build?.Invoke(); }
            finally { suspend--; }
            RefreshAll();
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal readonly List<Coroutine> waiters = new List<Coroutine>();
        internal bool done, waitEof;
        internal int waitFrame;
        internal double waitTime;
        internal Coroutine waitCo;
        internal CustomYieldInstruction waitCustom;
        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }
        internal void Stop() { done = true; }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }
}
