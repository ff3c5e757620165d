// Stand-in for the Spine runtime's AnimationState, AnimationStateData and TrackEntry (Spine runtime, not available here).
using System;
using System.Collections.Generic;

namespace Spine
{
    /// <summary>
    /// One entry per track, advanced by Update(delta x TimeScale x entry TimeScale). Event fires when the
    /// track time passes an event (each loop again), Complete at each end of a loop (once for a
    /// non-looping entry, which then stays at its end), End when the entry is replaced or cleared.
    /// Callbacks are queued and run after the state has changed, so handlers may set animations.
    /// </summary>
    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);
        public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

        public event TrackEntryDelegate Complete, End;
        public event TrackEntryEventDelegate Event;

        private static readonly Animation EmptyAnimation = new Animation("<empty>", new ExposedList<Timeline>(), 0);

        private readonly AnimationStateData data;
        private readonly List<TrackEntry> tracks = new List<TrackEntry>();
        private readonly List<(int kind, TrackEntry entry, Event e)> queue = new List<(int, TrackEntry, Event)>();
        private bool draining;

        public AnimationState(AnimationStateData data)
        {
            if (data == null) throw new ArgumentNullException("data", "data cannot be null.");
            this.data = data;
        }

        public float TimeScale { get; set; } = 1;

        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex < tracks.Count ? tracks[trackIndex] : null;
        }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            return SetAnimation(trackIndex, data.skeletonData.FindAnimation(animationName), loop);
        }

        /// <summary>Replaces the track's entry (End fires for it) and drops what was queued after it.</summary>
        public TrackEntry SetAnimation(int trackIndex, Animation animation, bool loop)
        {
            if (animation == null) throw new ArgumentNullException("animation", "animation cannot be null.");
            TrackEntry current = GetCurrent(trackIndex);
            TrackEntry entry = NewEntry(animation, loop);
            if (current != null) queue.Add((End_, current, null));
            SetTrack(trackIndex, entry);
            Drain();
            return entry;
        }

        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            return AddAnimation(trackIndex, data.skeletonData.FindAnimation(animationName), loop, delay);
        }

        /// <summary>
        /// Queues after the track's last entry; delay counts on that entry's track time, and delay &lt;= 0
        /// means at the end of its current loop (plus delay). On an empty track it plays at once, after delay.
        /// </summary>
        public TrackEntry AddAnimation(int trackIndex, Animation animation, bool loop, float delay)
        {
            if (animation == null) throw new ArgumentNullException("animation", "animation cannot be null.");
            TrackEntry last = GetCurrent(trackIndex);
            while (last != null && last.Next != null) last = last.Next;
            TrackEntry entry = NewEntry(animation, loop);
            if (last == null)
            {
                entry.Delay = delay > 0 ? delay : 0;
                SetTrack(trackIndex, entry);
            }
            else
            {
                if (delay <= 0) delay += LoopEnd(last);
                entry.Delay = delay;
                last.Next = entry;
            }
            Drain();
            return entry;
        }

        /// <summary>Ends and clears the track at once; the returned empty entry is not kept on the track.</summary>
        public TrackEntry SetEmptyAnimation(int trackIndex, float mixDuration)
        {
            TrackEntry entry = NewEntry(EmptyAnimation, false);
            ClearTrack(trackIndex);
            return entry;
        }

        public void ClearTrack(int trackIndex)
        {
            TrackEntry current = GetCurrent(trackIndex);
            if (current == null) return;
            tracks[trackIndex] = null;
            queue.Add((End_, current, null));
            Drain();
        }

        public void Update(float delta)
        {
            delta *= TimeScale;
            for (int i = 0; i < tracks.Count; i++)
            {
                TrackEntry current = tracks[i];
                float left = delta;
                while (current != null)
                {
                    float step = left * current.TimeScale;
                    if (current.Delay > 0)
                    {
                        current.Delay -= step;
                        if (current.Delay > 0) break;
                        step = -current.Delay;
                        current.Delay = 0;
                    }
                    TrackEntry next = current.Next;
                    float to = current.trackTime + step;
                    if (next == null || to < next.Delay)
                    {
                        Advance(current, to);
                        break;
                    }
                    // The queued entry takes over at its delay, with the rest of the step.
                    Advance(current, Math.Max(current.trackTime, next.Delay));
                    left = current.TimeScale != 0 ? (to - current.trackTime) / current.TimeScale : 0;
                    queue.Add((End_, current, null));
                    next.Delay = 0;
                    tracks[i] = next;
                    current = next;
                }
            }
            Drain();
        }

        private const int Complete_ = 0, End_ = 1, Event_ = 2;

        private TrackEntry NewEntry(Animation animation, bool loop)
        {
            return new TrackEntry(animation, loop);
        }

        private void SetTrack(int trackIndex, TrackEntry entry)
        {
            while (tracks.Count <= trackIndex) tracks.Add(null);
            tracks[trackIndex] = entry;
        }

        private static float LoopEnd(TrackEntry entry)
        {
            float duration = entry.AnimationEnd - entry.AnimationStart;
            if (duration <= 0) return entry.trackTime;
            if (entry.Loop) return duration * ((float)Math.Floor(entry.trackTime / duration) + 1);
            return Math.Max(duration, entry.trackTime);
        }

        /// <summary>Moves the entry's track time to 'to', queueing the events and completions passed.</summary>
        private void Advance(TrackEntry entry, float to)
        {
            float from = entry.trackTime;
            bool fromIncluded = entry.fresh;
            entry.fresh = false;
            entry.trackTime = to;
            float duration = entry.AnimationEnd - entry.AnimationStart;
            if (!entry.Loop || duration <= 0)
            {
                QueueEvents(entry, from, Math.Min(to, duration), fromIncluded);
                if (!entry.completed && to >= duration)
                {
                    entry.completed = true;
                    queue.Add((Complete_, entry, null));
                }
                return;
            }
            float loopStart = duration * (float)Math.Floor(from / duration);
            while (to >= loopStart + duration)
            {
                QueueEvents(entry, from - loopStart, duration, fromIncluded);
                queue.Add((Complete_, entry, null));
                loopStart += duration;
                from = loopStart;
                fromIncluded = true;
            }
            QueueEvents(entry, from - loopStart, to - loopStart, fromIncluded);
        }

        private void QueueEvents(TrackEntry entry, float from, float to, bool fromIncluded)
        {
            foreach (Event e in entry.animation.EventList())
            {
                float t = e.time - entry.AnimationStart;
                if ((fromIncluded ? t >= from : t > from) && t <= to) queue.Add((Event_, entry, e));
            }
        }

        private void Drain()
        {
            if (draining) return;
            draining = true;
            try
            {
                for (int i = 0; i < queue.Count; i++)
                {
                    var (kind, entry, e) = queue[i];
                    if (kind == Event_)
                    {
                        entry.OnEvent(e);
                        Event?.Invoke(entry, e);
                    }
                    else if (kind == Complete_)
                    {
                        entry.OnComplete();
                        Complete?.Invoke(entry);
                    }
                    else
                    {
                        entry.OnEnd();
                        End?.Invoke(entry);
                    }
                }
            }
            finally
            {
                queue.Clear();
                draining = false;
            }
        }
    }

    public class AnimationStateData
    {
        public SkeletonData skeletonData;

        public AnimationStateData(SkeletonData skeletonData)
        {
            if (skeletonData == null) throw new ArgumentNullException("skeletonData", "skeletonData cannot be null.");
            this.skeletonData = skeletonData;
        }

    }

    public class TrackEntry
    {
        public Animation animation;
        internal float trackTime;
        internal bool fresh = true, completed;

        public TrackEntry(Animation animation, bool loop)
        {
            this.animation = animation;
            Loop = loop;
            AnimationEnd = animation.duration;
        }

        public event AnimationState.TrackEntryDelegate Complete, End;
        public event AnimationState.TrackEntryEventDelegate Event;

        public Animation Animation { get { return animation; } }
        public bool Loop { get; set; }
        /// <summary>Seconds before this entry plays (for a queued one: on the previous entry's track time).</summary>
        public float Delay { get; set; }
        public float TimeScale { get; set; } = 1;
        public float AnimationStart { get; set; }
        public float AnimationEnd { get; set; }
        public TrackEntry Next { get; internal set; }

        /// <summary>Setting it moves playback there; events between the old and new time do not fire.</summary>
        public float TrackTime
        {
            get { return trackTime; }
            set { trackTime = value; fresh = true; completed = false; }
        }

        internal void OnComplete() { Complete?.Invoke(this); }
        internal void OnEnd() { End?.Invoke(this); }
        internal void OnEvent(Event e) { Event?.Invoke(this, e); }

        public override string ToString() { return animation.name; }
    }
}
