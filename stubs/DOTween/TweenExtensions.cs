// Stand-in for DOTween's TweenSettingsExtensions, TweenExtensions and TweenParams (DOTween package, not available here).
namespace DG.Tweening
{
    /// <summary>Chained settings; each returns the tween it was called on.</summary>
    public static class TweenSettingsExtensions
    {
        public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.isIndependentUpdate = isIndependentUpdate; return t; }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease == Ease.Unset ? t.defaultEase : ease;
            return t;
        }

        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween { t.onStepComplete = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }

        /// <summary>Copies what the params were given (unset fields keep the tween's own).</summary>
        public static T SetAs<T>(this T t, TweenParams p) where T : Tween
        {
            if (p == null) return t;
            // Only the ease, the update type and four callbacks are copied, as this stub's
            // TweenParams holds nothing more; DOTween's also carries settings such as id, loops
            // and delay.
            if (p.ease.HasValue) t.SetEase(p.ease.Value);
            if (p.isIndependentUpdate.HasValue) t.isIndependentUpdate = p.isIndependentUpdate.Value;
            if (p.onStart != null) t.onStart = p.onStart;
            if (p.onUpdate != null) t.onUpdate = p.onUpdate;
            if (p.onStepComplete != null) t.onStepComplete = p.onStepComplete;
            if (p.onComplete != null) t.onComplete = p.onComplete;
            return t;
        }
    }

    /// <summary>Control and state of a tween.</summary>
    public static class TweenExtensions
    {
        public static bool IsActive(this Tween t) { return t != null && t.active; }

        public static void Kill(this Tween t, bool complete = false) { if (t != null) t.KillNow(complete); }

        public static T Pause<T>(this T t) where T : Tween
        {
            // Only the playing flag changes here, unlike DOTween, whose Pause also fires the
            // tween's OnPause callback; this stub keeps no such callback.
            if (t == null || !t.active || !t.playing) return t;
            t.playing = false;
            return t;
        }
    }

    /// <summary>Settings kept apart and applied to tweens with SetAs.</summary>
    public class TweenParams
    {
        internal bool? isIndependentUpdate;
        internal Ease? ease;
        internal TweenCallback onStart, onUpdate, onStepComplete, onComplete;

        public TweenParams SetEase(Ease ease) { this.ease = ease; return this; }
        public TweenParams SetUpdate(bool isIndependentUpdate) { this.isIndependentUpdate = isIndependentUpdate; return this; }
        public TweenParams OnStart(TweenCallback action) { onStart = action; return this; }
        public TweenParams OnUpdate(TweenCallback action) { onUpdate = action; return this; }
        public TweenParams OnStepComplete(TweenCallback action) { onStepComplete = action; return this; }
        public TweenParams OnComplete(TweenCallback action) { onComplete = action; return this; }
    }
}
