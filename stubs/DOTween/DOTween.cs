// Stand-in for DOTween's DOTween and DOVirtual static classes and its updater (DOTween package, not available here).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Keeps the running tweens. One hidden object kept across scene loads advances them every
    /// frame; it is made on first use and again after the engine is reset.
    /// </summary>
    public static class DOTween
    {
        public static float timeScale = 1f;

        static readonly List<Tween> tweens = new List<Tween>();
        static TweenRunner runner;

        static DOTween()
        {
            EngineHost.Resetting += Clear;
        }

        public static void Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null) { }

        public static void SetTweensCapacity(int tweenersCapacity, int sequencesCapacity) { }

        public static Sequence Sequence() { return Add(new Sequence()); }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Add(new ValueTweener<float>(getter, setter, endValue, duration, ValueMaths.Float));
        }

        /// <summary>Kills the tweens whose id or target is the given object; returns how many.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            int n = 0;
            foreach (var t in Matching(targetOrId)) { t.KillNow(complete); n++; }
            return n;
        }

        public static int KillAll(bool complete = false)
        {
            var all = tweens.ToArray();
            foreach (var t in all) t.KillNow(complete);
            return all.Length;
        }

        /// <summary>The live tweens with this id, or null when there are none.</summary>
        public static List<Tween> TweensById(object id, bool playingOnly = false)
        {
            if (id == null) return null;
            var list = tweens.FindAll(t => t.active && Equals(id, t.id) && (!playingOnly || t.playing));
            return list.Count > 0 ? list : null;
        }

        static List<Tween> Matching(object targetOrId)
        {
            if (targetOrId == null) return new List<Tween>();
            return tweens.FindAll(t => t.active && (Equals(targetOrId, t.id) || (t.target != null && Equals(targetOrId, t.target))));
        }

        internal static T Add<T>(T t) where T : Tween
        {
            tweens.Add(t);
            if (runner == null)
            {
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<TweenRunner>();
            }
            return t;
        }

        internal static void Remove(Tween t) { tweens.Remove(t); }

        /// <summary>One frame: each playing top-level tween advances by its (scaled or unscaled) delta time.</summary>
        internal static void Update()
        {
            float scaled = Time.deltaTime, unscaled = Time.unscaledDeltaTime;
            foreach (var t in tweens.ToArray())
            {
                if (!t.active) continue;
                if (t.TargetDestroyed) { t.KillNow(false); continue; }
                if (!t.playing) continue;
                try
                {
                    t.Advance((t.isIndependentUpdate ? unscaled : scaled) * timeScale * t.timeScale);
                }
                catch (Exception e)
                {
                    Debug.LogWarning("DOTween: a tween was killed after an error: " + e.Message);
                    t.KillNow(false);
                }
            }
        }

        static void Clear()
        {
            foreach (var t in tweens) { t.active = false; t.playing = false; }
            tweens.Clear();
            runner = null;
            timeScale = 1f;
        }
    }

    /// <summary>The hidden updater behaviour.</summary>
    internal sealed class TweenRunner : MonoBehaviour
    {
        void Update() { DOTween.Update(); }
    }

    public static class DOVirtual
    {
        /// <summary>Calls back after the delay (unscaled time unless told otherwise); a tween like the others.</summary>
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            return DOTween.Sequence().AppendInterval(delay).OnStepComplete(callback).SetUpdate(ignoreTimeScale);
        }

        /// <summary>Tweens a float that is not stored anywhere, handing each new value to the callback.</summary>
        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
        {
            return DOTween.To(() => from, x => onVirtualUpdate(x), to, duration);
        }
    }
}
