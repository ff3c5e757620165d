// Stand-in for UnityEngine's rendering types: Renderer, SpriteRenderer, MeshRenderer, Sprite, Material, Shader, Mesh, MeshFilter, TextMesh, ParticleSystem, Animator (Unity engine, not available here; nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        static Renderer() { EngineHost.FrameEnd += CheckVisibility; }

        bool on = true;
        Material[] shared = new Material[0];
        [NonSerialized] HashSet<Material> owned = new HashSet<Material>();
        [NonSerialized] bool visible;

        public bool enabled { get { return on; } set { on = value; } }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";

        public Material sharedMaterial
        {
            get { return shared.Length > 0 ? shared[0] : null; }
            set { if (shared.Length == 0) shared = new Material[1]; shared[0] = value; }
        }

        // Reading material(s) gives this renderer its own copy of each shared material, once.
        public Material material
        {
            get { Own(0); return sharedMaterial; }
            set { sharedMaterial = value; }
        }
        public Material[] materials
        {
            get { for (int i = 0; i < shared.Length; i++) Own(i); return (Material[])shared.Clone(); }
            set { shared = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        void Own(int i)
        {
            if (i >= shared.Length || shared[i] == null || owned.Contains(shared[i])) return;
            Material copy = new Material(shared[i]);
            copy.name = shared[i].name + " (Instance)";
            shared[i] = copy;
            owned.Add(copy);
        }

        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        internal virtual bool Drawn { get { return true; } }

        // The world box of a local box under a transform (renderers and colliders).
        internal static Bounds WorldBounds(Transform t, Bounds local)
        {
            Vector3 min = local.min, max = local.max;
            Bounds b = new Bounds(t.TransformPoint(min), Vector3.zero);
            for (int i = 1; i < 8; i++)
                b.Encapsulate(t.TransformPoint(new Vector3((i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z)));
            return b;
        }

        // Sends OnBecameVisible/OnBecameInvisible when a renderer's bounds start/stop meeting Camera.main's view.
        static void CheckVisibility()
        {
            Camera cam = Camera.main;
            Rect view = cam != null ? cam.ViewRect : default(Rect);
            foreach (Component c in Engine.components.ToArray())
            {
                if (!(c is Renderer r) || !r.Alive || !r.go.Alive) continue;
                // Only Camera.main counts, and only as a rectangle overlap in x and y; Unity
                // counts every camera, including the editor's scene view, and culls against each
                // camera's frustum.
                bool now = cam != null && r.on && r.go.activeInHierarchy && r.Drawn && Meets(view, r.bounds);
                if (now == r.visible) continue;
                r.visible = now;
                EngineHost.SendToObject(r.go, now ? "OnBecameVisible" : "OnBecameInvisible");
            }
        }

        static bool Meets(Rect view, Bounds b)
        {
            Vector3 min = b.min, max = b.max;
            return min.x <= view.xMax && max.x >= view.xMin && min.y <= view.yMax && max.y >= view.yMin;
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        static Material spritesDefault;

        public Sprite sprite;
        public Color color = Color.white;

        public SpriteRenderer()
        {
            if (spritesDefault == null) spritesDefault = new Material(Shader.Find("Sprites/Default")) { name = "Sprites-Default" };
            sharedMaterial = spritesDefault;
        }

        public override Bounds bounds
        {
            get
            {
                if (sprite == null) return base.bounds;
                return WorldBounds(transform, sprite.bounds);
            }
        }

        internal override bool Drawn { get { return sprite != null; } }
    }

    public sealed class MeshRenderer : Renderer
    {
        Mesh Mesh { get { MeshFilter f = GetComponent<MeshFilter>(); return f != null ? f.sharedMesh : null; } }

        public override Bounds bounds { get { Mesh m = Mesh; return m == null ? base.bounds : WorldBounds(transform, m.bounds); } }

        internal override bool Drawn { get { return Mesh != null || GetComponent<TextMesh>() != null; } }
    }

    public sealed class Sprite : Object
    {
        Texture2D tex;
        Rect area;
        Vector2 pivotPixels;
        float ppu;

        Sprite() { }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }

        // pivot is relative to the rect (0..1); pixelsPerUnit texture pixels make one world unit.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            if (texture == null) { Debug.LogError("Sprite.Create: texture is null"); return null; }
            if (rect.x < 0 || rect.y < 0 || rect.xMax > texture.width || rect.yMax > texture.height || rect.width <= 0 || rect.height <= 0)
            {
                Debug.LogError("Could not create a sprite (" + rect.x + ", " + rect.y + ", " + rect.width + ", " + rect.height + ") from a " + texture.width + "x" + texture.height + " texture.");
                return null;
            }
            return new Sprite { tex = texture, area = rect, pivotPixels = new Vector2(pivot.x * rect.width, pivot.y * rect.height), ppu = pixelsPerUnit };
        }

        public Texture2D texture { get { return tex; } }
        public Vector2 pivot { get { return pivotPixels; } }
        public float pixelsPerUnit { get { return ppu; } }

        // Local bounds in world units around the pivot.
        public Bounds bounds
        {
            get
            {
                Vector3 size = new Vector3(area.width / ppu, area.height / ppu, 0.2f);
                Vector3 center = new Vector3((area.width / 2f - pivotPixels.x) / ppu, (area.height / 2f - pivotPixels.y) / ppu, 0f);
                return new Bounds(center, size);
            }
        }
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

        Shader() { }

        public static Shader Find(string name)
        {
            if (name == null) return null;
            // Any name gives a shader here, made on first request; Unity returns null for a name
            // it does not know.
            if (!found.TryGetValue(name, out Shader s) || !s) found[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Material : Object
    {
        Shader sh;
        readonly Dictionary<string, object> props = new Dictionary<string, object>();

        public Material(Shader shader)
        {
            sh = shader;
            name = shader != null ? shader.name : "";
            props["_Color"] = Color.white;
        }

        public Material(Material source)
        {
            sh = source.sh;
            name = source.name;
            foreach (KeyValuePair<string, object> kv in source.props) props[kv.Key] = kv.Value;
        }

        public Shader shader { get { return sh; } set { sh = value; } }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return props.TryGetValue("_MainTex_Offset", out object v) && v is Vector2 o ? o : Vector2.zero; } set { props["_MainTex_Offset"] = value; } }

        public void SetColor(string name, Color value) { props[name] = value; }
        public Color GetColor(string name) { return props.TryGetValue(name, out object v) && v is Color c ? c : default(Color); }
        public void SetFloat(string name, float value) { props[name] = value; }
        public void SetTexture(string name, Texture value) { props[name] = value; }
        public Texture GetTexture(string name) { return props.TryGetValue(name, out object v) ? v as Texture : null; }
    }

    public sealed class Mesh : Object
    {
        Vector3[] verts = new Vector3[0];
        Vector2[] uvs = new Vector2[0];
        int[] tris = new int[0];
        Bounds box;

        public Mesh() { name = ""; }

        internal Mesh Copy()
        {
            return new Mesh { verts = verts, uvs = uvs, tris = tris, box = box, name = name + " Instance" };
        }

        // Like Unity, the arrays are handed out and taken in as copies.
        public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = Copy(value); RecalculateBounds(); } }
        public Vector2[] uv { get { return (Vector2[])uvs.Clone(); } set { uvs = Copy(value); } }
        public int[] triangles
        {
            get { return (int[])tris.Clone(); }
            set
            {
                if (value != null)
                    foreach (int i in value)
                        if (i < 0 || i >= verts.Length) { Debug.LogError("Failed setting triangles. Some indices are referencing out of bounds vertices."); return; }
                tris = Copy(value);
                RecalculateBounds();
            }
        }
        public Bounds bounds { get { return box; } set { box = value; } }

        static T[] Copy<T>(T[] a) { return a == null ? new T[0] : (T[])a.Clone(); }

        public void RecalculateBounds()
        {
            if (verts.Length == 0) { box = default(Bounds); return; }
            box = new Bounds(verts[0], Vector3.zero);
            foreach (Vector3 v in verts) box.Encapsulate(v);
        }
    }

    public sealed class MeshFilter : Component
    {
        Mesh shared;
        [NonSerialized] Mesh owned;

        public Mesh sharedMesh { get { return shared; } set { shared = value; } }

        // Reading mesh gives this filter its own copy of the shared mesh, once.
        public Mesh mesh
        {
            get
            {
                if (shared == null) shared = owned = new Mesh();
                else if (shared != owned) shared = owned = shared.Copy();
                return shared;
            }
            set { shared = owned = value; }
        }
    }

    public sealed class TextMesh : Component
    {
        public string text = "";
        public int fontSize;
    }

    // Plays from Play until stopped, or until startDelay + duration has passed when not looping (game time).
    public sealed class ParticleSystem : Component
    {
        public bool loop = true;
        public float startDelay;
        public float duration = 5f;
        public float emissionRate = 10f;
        [NonSerialized] bool playing;
        [NonSerialized] double startedAt;

        /// <summary>
        /// Playing ends as soon as startDelay + duration has passed; Unity's isPlaying stays true
        /// while emitted particles are still alive.
        /// </summary>
        public bool isPlaying { get { return playing && go.activeInHierarchy && (loop || Time.timeD - startedAt < startDelay + duration); } }

        // Play and Stop act on the child systems too.
        public void Play() { foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) p.Begin(); }
        public void Stop() { foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) p.playing = false; }

        void Begin() { if (!isPlaying) { playing = true; startedAt = Time.timeD; } }

        /// <summary>
        /// This starts on every enable; Unity does so only when playOnAwake is set, a setting this
        /// stub lacks.
        /// </summary>
        void OnEnable() { Begin(); }
        void OnDisable() { playing = false; }
    }

    public enum AnimatorUpdateMode { Normal, UnscaledTime }

    public sealed class Animator : Behaviour
    {
        /// <summary>
        /// Only updateMode is held; no controller or state machine runs here, unlike Unity's
        /// Animator.
        /// </summary>
        public AnimatorUpdateMode updateMode;
    }
}
