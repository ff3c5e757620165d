// Stand-in for DOTween's Sequence (DOTween package, not available here).
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    /// <summary>
    /// A tween made of tweens and callbacks placed on a timeline. Nested tweens leave the global
    /// list and are driven by the sequence's time; each starts (reads its start value) when reached.
    /// </summary>
    public sealed class Sequence : Tween
    {
        sealed class Item
        {
            public float at;
            public Tween tween;
            public TweenCallback callback;
        }

        readonly List<Item> items = new List<Item>();
        float lastInsert;
        float seqTime = -1f; // time reached in the current loop; -1 before anything ran
        int seqLoop;

        internal Sequence() : base(Ease.Linear) { }

        public Sequence Append(Tween t) { return Insert(duration, t); }

        public Sequence Join(Tween t) { return Insert(lastInsert, t); }

        public Sequence Prepend(Tween t)
        {
            if (!CanNest(t)) return this;
            Shift(t.Span);
            Nest(t);
            items.Insert(0, new Item { at = 0f, tween = t });
            lastInsert = 0f;
            return this;
        }

        public Sequence Insert(float atPosition, Tween t)
        {
            if (!CanNest(t)) return this;
            Nest(t);
            Place(new Item { at = atPosition, tween = t });
            duration = Math.Max(duration, atPosition + t.Span);
            lastInsert = atPosition;
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            duration += interval;
            return this;
        }

        public Sequence PrependInterval(float interval)
        {
            Shift(interval);
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback) { return InsertCallback(duration, callback); }

        public Sequence PrependCallback(TweenCallback callback)
        {
            if (callback != null) items.Insert(0, new Item { at = 0f, callback = callback });
            return this;
        }

        public Sequence InsertCallback(float atPosition, TweenCallback callback)
        {
            if (callback == null) return this;
            Place(new Item { at = atPosition, callback = callback });
            duration = Math.Max(duration, atPosition);
            return this;
        }

        bool CanNest(Tween t)
        {
            return t != null && t != this && t.active && t.parent == null && !startupDone;
        }

        void Nest(Tween t)
        {
            DOTween.Remove(t);
            t.parent = this;
            t.playing = true;
            if (t.loops < 0) t.loops = 1;
        }

        void Place(Item item)
        {
            int i = items.Count;
            while (i > 0 && items[i - 1].at > item.at) i--;
            items.Insert(i, item);
        }

        void Shift(float by)
        {
            foreach (var item in items) item.at += by;
            duration += by;
        }

        internal override void Apply(int loop, float fraction)
        {
            float time = Math.Max(0f, Math.Min(duration, Eased(loop, fraction) * duration));
            if (loop != seqLoop)
            {
                if (loopType != LoopType.Yoyo) ResetChildren();
                seqLoop = loop;
            }
            Move(time);
        }

        internal override void ApplyRewind()
        {
            ResetChildren();
            seqLoop = 0;
        }

        internal override void OnKilled()
        {
            foreach (var item in items)
            {
                if (item.tween == null) continue;
                item.tween.active = false;
                item.tween.playing = false;
            }
        }

        /// <summary>Brings the nested tweens and callbacks from the time reached so far to a new time.</summary>
        void Move(float time)
        {
            float from = seqTime;
            seqTime = time;
            if (time >= from)
            {
                for (int i = 0; i < items.Count && active; i++)
                {
                    var item = items[i];
                    if (item.callback != null)
                    {
                        if (item.at > from && item.at <= time) Fire(item.callback);
                    }
                    else if (item.at <= time && item.at + item.tween.Span >= from) GotoChild(item.tween, time - item.at);
                }
            }
            else
            {
                for (int i = items.Count - 1; i >= 0 && active; i--)
                {
                    var item = items[i];
                    if (item.callback != null)
                    {
                        if (item.at < from && item.at >= time) Fire(item.callback);
                    }
                    else if (item.at <= from && item.at + item.tween.Span >= time) GotoChild(item.tween, time - item.at);
                }
            }
        }

        static void GotoChild(Tween t, float local)
        {
            if (!t.active || t.TargetDestroyed) return;
            float p = local - t.delay;
            if (p < 0f)
            {
                if (!t.startupDone) return;
                p = 0f;
            }
            t.delayElapsed = t.delay;
            t.GotoTime(p, true);
        }

        /// <summary>Puts every nested tween back to its start, last first, so shared targets end at the first start.</summary>
        void ResetChildren()
        {
            for (int i = items.Count - 1; i >= 0; i--)
            {
                var t = items[i].tween;
                if (t != null && t.active && !t.TargetDestroyed) t.RewindState(true);
            }
            seqTime = -1f;
        }
    }
}
