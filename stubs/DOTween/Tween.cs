// Stand-in for DOTween's Tween and Tweener classes and its callback delegates (DOTween package, not available here).
using System;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>
    /// A timed animation. Its time runs from 0 to its full duration (all loops); each loop
    /// maps its time fraction through the ease onto what the tween animates.
    /// </summary>
    public abstract class Tween
    {
        public float timeScale = 1f;
        public object id;
        public object target;

        internal float duration;
        internal int loops = 1;
        internal Ease ease;
        internal bool isIndependentUpdate;
        internal TweenCallback onStart, onUpdate, onStepComplete, onComplete;

        internal bool active = true, playing = true, complete;
        internal float position;
        internal int completedLoops;
        internal bool startupDone;
        bool started;

        internal readonly Ease defaultEase;

        internal Tween(Ease defaultEase) { ease = this.defaultEase = defaultEase; }

        /// <summary>Frame times summed in floats fall a hair short; this much short counts as reached.</summary>
        const float Epsilon = 1e-4f;

        internal float FullDuration { get { return loops < 0 ? float.PositiveInfinity : duration * loops; } }

        internal bool TargetDestroyed
        {
            get { var o = target as UnityEngine.Object; return !ReferenceEquals(o, null) && o == null; }
        }

        /// <summary>Reads start values; runs once, when the tween first moves.</summary>
        internal virtual void Startup() { }

        /// <summary>Shows the state at a fraction (0..1) of the given loop.</summary>
        internal abstract void Apply(int loop, float fraction);

        internal float Eased(int loop, float fraction)
        {
            return Easing.Evaluate(ease, fraction);
        }

        internal void EnsureStartup()
        {
            if (startupDone) return;
            startupDone = true;
            Startup();
            if (duration <= 0f && loops < 0) loops = 1;
        }

        /// <summary>Advances by dt seconds of this tween's time.</summary>
        internal void Advance(float dt)
        {
            GotoTime(position + dt, true);
        }

        /// <summary>
        /// Moves to a time (delay excluded). Going forward it passes each loop end, firing
        /// OnStepComplete there, and fires OnComplete once when the end is reached.
        /// </summary>
        internal void GotoTime(float to, bool callbacks)
        {
            EnsureStartup();
            float full = FullDuration;
            if (to < 0f) to = 0f;
            if (to > full - Epsilon) to = full;
            if (callbacks && !started)
            {
                started = true;
                Fire(onStart);
                if (!active) return;
            }
            int targetLoops = LoopsAt(to, full);
            if (to >= position)
            {
                while (completedLoops < targetLoops)
                {
                    Apply(completedLoops, 1f);
                    completedLoops++;
                    position = completedLoops * duration;
                    if (callbacks) Fire(onStepComplete);
                    if (!active) return;
                }
            }
            else
            {
                complete = false;
            }
            completedLoops = targetLoops;
            position = to;
            bool end = to >= full;
            if (end) Apply(Math.Max(0, loops - 1), 1f);
            else Apply(completedLoops, duration > 0f ? Math.Max(0f, to - completedLoops * duration) / duration : 0f);
            if (callbacks) Fire(onUpdate);
            if (end && !complete && active)
            {
                complete = true;
                playing = false;
                if (callbacks) Fire(onComplete);
                KillNow(false);
            }
        }

        int LoopsAt(float to, float full)
        {
            if (to >= full) return Math.Max(loops, 1);
            if (duration <= 0f) return 0;
            return (int)((to + Epsilon) / duration);
        }

        internal void KillNow(bool completeFirst)
        {
            if (!active) return;
            if (completeFirst) CompleteNow();
            if (!active) return;
            active = false;
            playing = false;
            DOTween.Remove(this);
        }

        internal void CompleteNow()
        {
            if (!active || complete || loops < 0) return;
            GotoTime(FullDuration, true);
        }

        internal static void Fire(TweenCallback callback)
        {
            if (callback == null) return;
            try { callback(); }
            catch (Exception e) { Debug.LogWarning("DOTween: a tween callback threw " + e); }
        }
    }

    /// <summary>A tween that animates one value from a start to an end.</summary>
    public abstract class Tweener : Tween
    {
        internal Tweener() : base(Ease.OutQuad) { }
    }

    /// <summary>Value arithmetic for one animated type: unclamped lerp.</summary>
    internal sealed class ValueMath<T>
    {
        public Func<T, T, float, T> Lerp;
    }

    internal static class ValueMaths
    {
        public static readonly ValueMath<float> Float = new ValueMath<float>
        {
            Lerp = (a, b, t) => a + (b - a) * t
        };
        public static readonly ValueMath<Vector3> Vector3 = new ValueMath<Vector3>
        {
            Lerp = (a, b, t) => a + (b - a) * t
        };
        public static readonly ValueMath<Color> Color = new ValueMath<Color>
        {
            Lerp = (a, b, t) => a + (b - a) * t
        };
    }

    /// <summary>Tweens a value read by a getter and written by a setter.</summary>
    internal sealed class ValueTweener<T> : Tweener
    {
        readonly DOGetter<T> getter;
        readonly DOSetter<T> setter;
        readonly ValueMath<T> math;
        T start, end;
        /// <summary>Optional: turns (start, end) into the end actually used, e.g. the shortest rotation.</summary>
        internal Func<T, T, T> fixEnd;

        internal ValueTweener(DOGetter<T> getter, DOSetter<T> setter, T end, float duration, ValueMath<T> math)
        {
            this.getter = getter;
            this.setter = setter;
            this.end = end;
            this.duration = duration;
            this.math = math;
        }

        internal override void Startup()
        {
            start = getter();
            if (fixEnd != null) end = fixEnd(start, end);
        }

        internal override void Apply(int loop, float fraction)
        {
            float e = Eased(loop, fraction);
            setter(math.Lerp(start, end, e));
        }
    }

    /// <summary>Moves a position along waypoints at an even speed, from where it is when it starts.</summary>
    internal sealed class PathTweener : Tweener
    {
        readonly DOGetter<Vector3> getter;
        readonly DOSetter<Vector3> setter;
        readonly Vector3[] waypoints;
        readonly PathType type;
        readonly int resolution;
        Vector3[] points;
        float[] lengths;

        internal PathTweener(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3[] waypoints, float duration, PathType type, int resolution)
        {
            this.getter = getter;
            this.setter = setter;
            this.waypoints = (Vector3[])waypoints.Clone();
            this.duration = duration;
            this.type = type;
            this.resolution = Math.Max(1, resolution);
        }

        internal override void Startup()
        {
            Vector3 from = getter();
            var nodes = new Vector3[waypoints.Length + 1];
            nodes[0] = from;
            for (int i = 0; i < waypoints.Length; i++) nodes[i + 1] = waypoints[i];
            var list = new System.Collections.Generic.List<Vector3> { nodes[0] };
            for (int i = 0; i < nodes.Length - 1; i++)
            {
                if (type == PathType.Linear) { list.Add(nodes[i + 1]); continue; }
                Vector3 p0 = nodes[Math.Max(i - 1, 0)], p1 = nodes[i], p2 = nodes[i + 1], p3 = nodes[Math.Min(i + 2, nodes.Length - 1)];
                for (int s = 1; s <= resolution; s++) list.Add(CatmullRom(p0, p1, p2, p3, (float)s / resolution));
            }
            points = list.ToArray();
            lengths = new float[points.Length];
            for (int i = 1; i < points.Length; i++) lengths[i] = lengths[i - 1] + (points[i] - points[i - 1]).magnitude;
        }

        static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
        {
            float t2 = t * t, t3 = t2 * t;
            return 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3);
        }

        internal override void Apply(int loop, float fraction)
        {
            float e = Mathf.Clamp01(Eased(loop, fraction));
            float total = lengths[lengths.Length - 1];
            float at = e * total;
            int i = 1;
            while (i < points.Length - 1 && lengths[i] < at) i++;
            Vector3 p = points[0];
            if (points.Length > 1)
            {
                float seg = lengths[i] - lengths[i - 1];
                p = seg > 0f ? points[i - 1] + (points[i] - points[i - 1]) * ((at - lengths[i - 1]) / seg) : points[i];
            }
            setter(p);
        }
    }
}
