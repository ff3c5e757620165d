// Stand-in for the Spine runtime's skeleton data (SkeletonData, Animation, EventTimeline, Event, Skin, ExposedList; Spine runtime, not available here).
using System;
using System.Collections;
using System.Collections.Generic;

namespace Spine
{
    /// <summary>A list whose Items array is exactly Count long.</summary>
    public class ExposedList<T> : IEnumerable<T>
    {
        public T[] Items = new T[0];

        /// <summary>
        /// Items grows by exactly one on each Add, so its length is the count and there is no Count
        /// field; Spine's ExposedList keeps spare capacity, so its Items array can be longer than
        /// its Count.
        /// </summary>
        public void Add(T item)
        {
            Array.Resize(ref Items, Items.Length + 1);
            Items[Items.Length - 1] = item;
        }

        public IEnumerator<T> GetEnumerator() { return ((IEnumerable<T>)Items).GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return Items.GetEnumerator(); }
    }

    /// <summary>Placeholder skeleton data: named animations (with their events), skins and slots.</summary>
    public class SkeletonData
    {
        public const float UnlistedDuration = 1f;

        public string name;
        public ExposedList<Animation> animations = new ExposedList<Animation>();
        public ExposedList<Skin> skins = new ExposedList<Skin>();
        public ExposedList<SlotData> slots = new ExposedList<SlotData>();
        public ExposedList<EventData> events = new ExposedList<EventData>();
        public Skin defaultSkin;

        public SkeletonData(string name)
        {
            this.name = name;
            defaultSkin = new Skin("default");
            skins.Add(defaultSkin);
        }

        public string Name { get { return name; } set { name = value; } }

        /// <summary>A name not listed is added as a 1 s animation without events.</summary>
        public Animation FindAnimation(string animationName)
        {
            foreach (Animation a in animations) if (a.name == animationName) return a;
            // An unknown name is added as a 1 s animation without timelines and then returned;
            // Spine's FindAnimation returns null for a name the data does not hold, so a caller's
            // null check never fires against this stub.
            Animation added = new Animation(animationName, new ExposedList<Timeline>(), UnlistedDuration);
            animations.Add(added);
            return added;
        }

        public Skin FindSkin(string skinName)
        {
            foreach (Skin s in skins) if (s.name == skinName) return s;
            return null;
        }

        public SlotData FindSlot(string slotName)
        {
            foreach (SlotData s in slots) if (s.name == slotName) return s;
            return null;
        }

        public EventData FindEvent(string eventName)
        {
            foreach (EventData e in events) if (e.name == eventName) return e;
            return null;
        }
    }

    public class Animation
    {
        public string name;
        public float duration;
        public ExposedList<Timeline> timelines;

        public Animation(string name, ExposedList<Timeline> timelines, float duration)
        {
            this.name = name;
            this.timelines = timelines;
            this.duration = duration;
        }

        public string Name { get { return name; } }
        public float Duration { get { return duration; } set { duration = value; } }

        /// <summary>The events of the animation's event timeline, in time order (empty when none).</summary>
        internal Event[] EventList()
        {
            foreach (Timeline t in timelines)
                if (t is EventTimeline et) return et.Events;
            return new Event[0];
        }
    }

    public abstract class Timeline
    {
    }

    public class EventTimeline : Timeline
    {
        public float[] Frames;
        public Event[] Events;

        public EventTimeline(int frameCount)
        {
            Frames = new float[frameCount];
            Events = new Event[frameCount];
        }

        public void SetFrame(int frameIndex, Event e)
        {
            Frames[frameIndex] = e.time;
            Events[frameIndex] = e;
        }
    }

    public class EventData
    {
        public string name;

        public EventData(string name) { this.name = name; }

        public string Name { get { return name; } }
        public override string ToString() { return name; }
    }

    public class Event
    {
        public float time;
        public EventData data;

        public Event(float time, EventData data)
        {
            this.time = time;
            this.data = data;
        }

        public EventData Data { get { return data; } }
        public override string ToString() { return data.name; }
    }

    public class Skin
    {
        public string name;

        public Skin(string name) { this.name = name; }

        public string Name { get { return name; } }
        public override string ToString() { return name; }
    }

    public class SlotData
    {
        public string name;
        public string attachmentName;

        public SlotData(string name, string attachmentName)
        {
            this.name = name;
            this.attachmentName = attachmentName;
        }
    }

    /// <summary>Named by the game's TextureLoader interface; nothing is loaded here.</summary>
    public class AtlasPage
    {
    }
}
