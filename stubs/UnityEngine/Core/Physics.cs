// Stand-in for UnityEngine's colliders, Rigidbody2D, Collision2D and the mouse/contact events they raise (Unity engine, not available here).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public Vector2 offset;
        public virtual Bounds bounds { get { return new Bounds(transform.TransformPoint(offset), Vector3.zero); } }
        public virtual bool OverlapPoint(Vector2 point) { return bounds.ContainsXY(point); }
        public Rigidbody2D attachedRigidbody
        {
            get { for (Transform t = transform; t != null; t = t.parentT) { Rigidbody2D rb = t.go.GetComponent<Rigidbody2D>(); if (rb != null) return rb; } return null; }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        public override Bounds bounds { get { return Renderer.WorldBounds(transform, new Bounds(offset, size)); } }
        public override bool OverlapPoint(Vector2 point)
        {
            Vector3 p = transform.InverseTransformPoint(new Vector3(point.x, point.y, transform.position.z)) - (Vector3)offset;
            return System.Math.Abs(p.x) <= size.x / 2f && System.Math.Abs(p.y) <= size.y / 2f;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * System.Math.Max(System.Math.Abs(s.x), System.Math.Abs(s.y)); } }
        public override Bounds bounds { get { float r = WorldRadius; return new Bounds(transform.TransformPoint(offset), new Vector3(2 * r, 2 * r, 0)); } }
        public override bool OverlapPoint(Vector2 point) { return Vector2.Distance(transform.TransformPoint(offset), point) <= WorldRadius; }
    }

    public class PolygonCollider2D : Collider2D
    {
        List<Vector2[]> paths = new List<Vector2[]> { new[] { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) } };
        public Vector2[] points { get { return paths.Count > 0 ? paths[0] : new Vector2[0]; } set { paths[0] = value ?? new Vector2[0]; } }
        public override Bounds bounds
        {
            get
            {
                bool first = true; Bounds b = new Bounds(transform.position, Vector3.zero);
                foreach (Vector2[] path in paths)
                    foreach (Vector2 p in path)
                    {
                        Vector3 w = transform.TransformPoint(p + offset);
                        if (first) { b = new Bounds(w, Vector3.zero); first = false; } else b.Encapsulate(w);
                    }
                return b;
            }
        }
        public override bool OverlapPoint(Vector2 point)
        {
            Vector2 p = (Vector2)transform.InverseTransformPoint(new Vector3(point.x, point.y, transform.position.z)) - offset;
            bool inside = false;
            foreach (Vector2[] path in paths)
                for (int i = 0, j = path.Length - 1; i < path.Length; j = i++)
                    if ((path[i].y > p.y) != (path[j].y > p.y) && p.x < (path[j].x - path[i].x) * (p.y - path[i].y) / (path[j].y - path[i].y) + path[i].x)
                        inside = !inside;
            return inside;
        }
    }

    public class Collider : Behaviour
    {
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        public override Bounds bounds { get { return Renderer.WorldBounds(transform, new Bounds(center, size)); } }
    }

    // Does not move (no gravity, no collision response); its colliders raise contact messages.
    public class Rigidbody2D : Component
    {
        public float gravityScale = 1f;
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    // Per-frame pointer hit test (OnMouse* messages) and 2D contact detection (OnCollisionEnter2D).
    internal static class Hits
    {
        static Component pressed;
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        internal static void Clear() { pressed = null; contacts.Clear(); }

        static bool Usable(Behaviour c) { return c.Alive && c.enabled && c.go.activeInHierarchy; }

        // The enabled collider under the screen point nearest the camera (smallest z; later created first on ties).
        internal static Component HitTest(Vector3 screen)
        {
            Camera cam = Camera.main;
            if (cam == null) return null;
            Vector3 w = cam.ScreenToWorldPoint(screen);
            Component best = null; float bestZ = 0f;
            foreach (Component c in Engine.components)
            {
                float z;
                if (c is Collider2D c2 && Usable(c2) && c2.go.layer != 2 && c2.OverlapPoint(w)) z = c2.transform.position.z;
                else if (c is Collider c3 && Usable(c3) && c3.go.layer != 2 && c3.bounds.ContainsXY(w)) z = c3.bounds.min.z;
                else continue;
                if (best == null || z <= bestZ) { best = c; bestZ = z; }
            }
            return best;
        }

        internal static void MouseEvents()
        {
            if (Input.GetMouseButtonDown(0))
            {
                pressed = HitTest(Input.mousePosition);
                if (pressed != null) Engine.SendToObject(pressed.go, "OnMouseDown", null, true);
            }
            else if (!Input.GetMouseButton(0))
            {
                if (pressed == null) return;
                Component p = pressed;
                pressed = null;
                if (!p.Alive || !p.go.activeInHierarchy) return;
                if (HitTest(Input.mousePosition) == p) Engine.SendToObject(p.go, "OnMouseUpAsButton", null, true);
                if (p.Alive && p.go.activeInHierarchy) Engine.SendToObject(p.go, "OnMouseUp", null, true);
            }
            else if (pressed != null)
            {
                if (pressed.Alive && pressed.go.activeInHierarchy) Engine.SendToObject(pressed.go, "OnMouseDrag", null, true);
            }
        }

        internal static void Step()
        {
            List<Collider2D> all = new List<Collider2D>();
            foreach (Component c in Engine.components.ToArray())
                if (c is Collider2D col && Usable(col)) all.Add(col);
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            foreach (Collider2D a in all)
            {
                Rigidbody2D ra = a.attachedRigidbody;
                if (ra == null) continue;
                Bounds ba = a.bounds;
                foreach (Collider2D b in all)
                {
                    if (b == a || b.attachedRigidbody == ra) continue;
                    var key = a.order < b.order ? (a, b) : (b, a);
                    // Contact is judged from the colliders' world bounding boxes alone, so
                    // circles, polygons and rotated boxes can touch here before their shapes meet,
                    // unlike Unity, which tests the shapes themselves.
                    if (!now.Contains(key) && ba.IntersectsXY(b.bounds)) now.Add(key);
                }
            }
            HashSet<(Collider2D, Collider2D)> before = contacts;
            contacts = now;
            // Only pairs that are new this step raise a message: OnCollisionStay2D and
            // OnCollisionExit2D are never sent here, while Unity sends both.
            foreach (var pair in now)
                if (!before.Contains(pair)) Enter(pair.Item1, pair.Item2);
        }

        static void Enter(Collider2D a, Collider2D b)
        {
            Notify(a, b);
            Notify(b, a);
        }

        static void Notify(Collider2D self, Collider2D other)
        {
            if (!self.Alive || !other.Alive) return;
            Collision2D arg = new Collision2D { collider = other };
            Engine.SendToObject(self.go, "OnCollisionEnter2D", arg, true);
            Rigidbody2D rb = self.attachedRigidbody;
            if (rb != null && rb.go != self.go) Engine.SendToObject(rb.go, "OnCollisionEnter2D", arg, true);
        }
    }
}
