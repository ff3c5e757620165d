// Stand-in for UnityEngine's GameObject (Unity engine, not available here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeFlag = true, keep;
        Transform tr;
        /// <summary>
        /// Any string is accepted as a tag in this stub. Unity throws when a tag that is not
        /// defined in the project is assigned.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, null) { }
        public GameObject(string name, params Type[] components) { this.name = name; Engine.Register(this); if (components != null) foreach (Type t in components) AddComponent(t); }

        public Transform transform { get { return tr; } internal set { tr = value; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeFlag; } }
        public bool activeInHierarchy
        {
            get { for (Transform t = tr; t != null; t = t.parentT) if (!t.go.activeFlag) return false; return !destroyed; }
        }
        public void SetActive(bool value)
        {
            if (activeFlag == value) return;
            activeFlag = value;
            Engine.RefreshTree(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type req in new[] { r.m_Type0, r.m_Type1 })
                    if (req != null && GetComponent(req) == null) AddComponent(req);
            Component c = Engine.CreateComponent(this, type);
            Engine.Refresh(c);
            return c;
        }

        public T GetComponent<T>() { foreach (Component c in components) if (c is T t && c.Alive) return t; return default(T); }
        public Component GetComponent(Type type) { foreach (Component c in components) if (type.IsInstanceOfType(c) && c.Alive) return c; return null; }
        public T[] GetComponents<T>() { List<T> l = new List<T>(); Collect(this, l); return l.ToArray(); }
        static void Collect<T>(GameObject g, List<T> l) { foreach (Component c in g.components) if (c is T t && c.Alive) l.Add(t); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> l = new List<T>();
            Walk(tr, l, includeInactive);
            return l.ToArray();
        }
        static void Walk<T>(Transform t, List<T> l, bool includeInactive)
        {
            if (!includeInactive && !t.go.activeInHierarchy) return;
            Collect(t.go, l);
            foreach (Transform c in t.children.ToArray()) Walk(c, l, includeInactive);
        }
        public T GetComponentInParent<T>()
        {
            for (Transform t = tr; t != null; t = t.parentT)
                if (t.go.activeInHierarchy) { T c = t.go.GetComponent<T>(); if (c != null) return c; }
            return default(T);
        }
        public static GameObject Find(string name)
        {
            foreach (GameObject g in Engine.objects)
            {
                if (!g.Alive || !g.activeInHierarchy) continue;
                if (name.Contains("/")) { string p = name.TrimStart('/'); if (g.transform.parentT == null && g.transform.Find(p) is Transform t && t.go.activeInHierarchy) return t.go; }
                else if (g.name == name) return g;
            }
            return null;
        }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> l = new List<GameObject>();
            // A tag that no object carries gives an empty array here. Unity throws when the tag is
            // not defined in the project.
            foreach (GameObject g in Engine.objects) if (g.Alive && g.tag == tag && g.activeInHierarchy) l.Add(g);
            return l.ToArray();
        }
    }
}
