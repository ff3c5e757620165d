// Stand-in for DOTween's TweenSettingsExtensions, TweenExtensions and TweenParams (DOTween package, not available here).
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>Chained settings; each returns the tween it was called on.</summary>
    public static class TweenSettingsExtensions
    {
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween { t.autoKill = autoKillOnCompletion; return t; }
        public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }
        public static T SetTarget<T>(this T t, object target) where T : Tween { t.target = target; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween { t.isRelative = isRelative; return t; }
        public static T SetSpeedBased<T>(this T t, bool isSpeedBased = true) where T : Tween { t.isSpeedBased = isSpeedBased; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.isIndependentUpdate = isIndependentUpdate; return t; }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            if (t.startupDone) return t;
            t.loops = loops == 0 ? 1 : loops < 0 ? -1 : loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease == Ease.Unset ? t.defaultEase : ease;
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
        public static T OnPlay<T>(this T t, TweenCallback action) where T : Tween { t.onPlay = action; return t; }
        public static T OnPause<T>(this T t, TweenCallback action) where T : Tween { t.onPause = action; return t; }
        public static T OnRewind<T>(this T t, TweenCallback action) where T : Tween { t.onRewind = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween { t.onStepComplete = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { t.onKill = action; return t; }

        /// <summary>Goes from the given value to the current one; the from-value is shown at once.</summary>
        public static T From<T>(this T t, bool isRelative = false) where T : Tweener
        {
            if (t.startupDone || t.isFrom) return t;
            t.isFrom = true;
            t.fromRelative = isRelative;
            t.SetupFrom();
            return t;
        }

        /// <summary>Copies what the params were given (unset fields keep the tween's own).</summary>
        public static T SetAs<T>(this T t, TweenParams p) where T : Tween
        {
            if (p == null) return t;
            if (p.id != null) t.id = p.id;
            if (p.target != null) t.target = p.target;
            if (p.autoKill.HasValue) t.autoKill = p.autoKill.Value;
            if (p.loops.HasValue) t.SetLoops(p.loops.Value, p.loopType);
            if (p.ease.HasValue) t.SetEase(p.ease.Value);
            if (p.delay.HasValue) t.delay = p.delay.Value;
            if (p.isRelative.HasValue) t.isRelative = p.isRelative.Value;
            if (p.isSpeedBased.HasValue) t.isSpeedBased = p.isSpeedBased.Value;
            if (p.isIndependentUpdate.HasValue) t.isIndependentUpdate = p.isIndependentUpdate.Value;
            if (p.onStart != null) t.onStart = p.onStart;
            if (p.onPlay != null) t.onPlay = p.onPlay;
            if (p.onUpdate != null) t.onUpdate = p.onUpdate;
            if (p.onStepComplete != null) t.onStepComplete = p.onStepComplete;
            if (p.onComplete != null) t.onComplete = p.onComplete;
            if (p.onKill != null) t.onKill = p.onKill;
            return t;
        }
    }

    /// <summary>Control and state of a tween. Nested tweens of a sequence are driven by it only.</summary>
    public static class TweenExtensions
    {
        public static bool IsActive(this Tween t) { return t != null && t.active; }
        public static bool IsPlaying(this Tween t) { return t != null && t.active && t.playing && !t.complete; }
        public static bool IsComplete(this Tween t) { return t != null && t.active && t.complete; }

        public static void Kill(this Tween t, bool complete = false) { if (t != null) t.KillNow(complete); }
        public static void Complete(this Tween t) { if (t != null) t.CompleteNow(); }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t == null || !t.active || !t.playing || t.parent != null) return t;
            t.playing = false;
            Tween.Fire(t.onPause);
            return t;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t == null || !t.active || t.playing || t.complete || t.parent != null) return t;
            t.playing = true;
            Tween.Fire(t.onPlay);
            return t;
        }

        public static void Restart(this Tween t, bool includeDelay = true)
        {
            if (t == null || !t.active || t.parent != null) return;
            t.RewindState(includeDelay);
            t.playing = true;
            Tween.Fire(t.onPlay);
        }

        public static void Rewind(this Tween t, bool includeDelay = true)
        {
            if (t == null || !t.active || t.parent != null) return;
            t.RewindState(includeDelay);
            t.playing = false;
            Tween.Fire(t.onRewind);
        }

        /// <summary>Jumps to a time (delay excluded) without firing callbacks on the way.</summary>
        public static void Goto(this Tween t, float to, bool andPlay = false)
        {
            if (t == null || !t.active || t.parent != null) return;
            t.delayElapsed = t.delay;
            if (to < t.position) t.RewindState(false);
            t.playing = andPlay;
            t.GotoTime(to, false);
        }

        public static float Duration(this Tween t, bool includeLoops = true)
        {
            if (t == null || !t.active) return 0f;
            return includeLoops ? t.FullDuration : t.duration;
        }

        public static float Elapsed(this Tween t, bool includeLoops = true)
        {
            if (t == null || !t.active) return 0f;
            if (includeLoops) return t.position;
            if (t.complete) return t.duration;
            return t.position - t.completedLoops * t.duration;
        }

        /// <summary>For coroutines: waits until the tween completes or is killed.</summary>
        public static CustomYieldInstruction WaitForCompletion(this Tween t) { return new WaitForTween(t); }

        sealed class WaitForTween : CustomYieldInstruction
        {
            readonly Tween t;
            public WaitForTween(Tween t) { this.t = t; }
            public override bool keepWaiting { get { return t != null && t.active && !t.complete; } }
        }
    }

    /// <summary>Settings kept apart and applied to tweens with SetAs.</summary>
    public class TweenParams
    {
        internal object id, target;
        internal bool? autoKill, isRelative, isSpeedBased, isIndependentUpdate;
        internal int? loops;
        internal LoopType loopType;
        internal Ease? ease;
        internal float? delay;
        internal TweenCallback onStart, onPlay, onUpdate, onStepComplete, onComplete, onKill;

        public TweenParams Clear()
        {
            id = target = null;
            autoKill = isRelative = isSpeedBased = isIndependentUpdate = null;
            loops = null;
            loopType = LoopType.Restart;
            ease = null;
            delay = null;
            onStart = onPlay = onUpdate = onStepComplete = onComplete = onKill = null;
            return this;
        }

        public TweenParams SetAutoKill(bool autoKillOnCompletion = true) { autoKill = autoKillOnCompletion; return this; }
        public TweenParams SetId(object id) { this.id = id; return this; }
        public TweenParams SetTarget(object target) { this.target = target; return this; }
        public TweenParams SetLoops(int loops, LoopType loopType = LoopType.Restart) { this.loops = loops; this.loopType = loopType; return this; }
        public TweenParams SetEase(Ease ease) { this.ease = ease; return this; }
        public TweenParams SetDelay(float delay) { this.delay = delay; return this; }
        public TweenParams SetRelative(bool isRelative = true) { this.isRelative = isRelative; return this; }
        public TweenParams SetSpeedBased(bool isSpeedBased = true) { this.isSpeedBased = isSpeedBased; return this; }
        public TweenParams SetUpdate(bool isIndependentUpdate) { this.isIndependentUpdate = isIndependentUpdate; return this; }
        public TweenParams OnStart(TweenCallback action) { onStart = action; return this; }
        public TweenParams OnPlay(TweenCallback action) { onPlay = action; return this; }
        public TweenParams OnUpdate(TweenCallback action) { onUpdate = action; return this; }
        public TweenParams OnStepComplete(TweenCallback action) { onStepComplete = action; return this; }
        public TweenParams OnComplete(TweenCallback action) { onComplete = action; return this; }
        public TweenParams OnKill(TweenCallback action) { onKill = action; return this; }
    }
}
