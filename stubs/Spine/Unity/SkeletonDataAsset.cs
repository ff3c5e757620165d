// Stand-in for spine-unity's SkeletonDataAsset (Spine runtime, not available here), built in code as a placeholder.
using System.Collections.Generic;
using UnityEngine;

namespace Spine.Unity
{
    /// <summary>
    /// Placeholder skeleton data, built fluently:
    /// SkeletonDataAsset.Placeholder("Father").Anim("Take1", 2.5f, ("PickUp", 1.2f)).Skin("Hippo1").Slot("WeaponR").
    /// An animation asked for but not listed plays for 1 s with no events; the "default" skin always exists.
    /// </summary>
    public class SkeletonDataAsset : ScriptableObject
    {
        private SkeletonData data;

        public static SkeletonDataAsset Placeholder(string name)
        {
            SkeletonDataAsset asset = CreateInstance<SkeletonDataAsset>();
            asset.name = name;
            asset.data = new SkeletonData(name);
            return asset;
        }

        /// <summary>Adds an animation of the given length with events given as (name, time).</summary>
        public SkeletonDataAsset Anim(string animationName, float duration, params (string name, float time)[] events)
        {
            ExposedList<Timeline> timelines = new ExposedList<Timeline>();
            if (events.Length > 0)
            {
                List<(string name, float time)> sorted = new List<(string name, float time)>(events);
                sorted.Sort((a, b) => a.time.CompareTo(b.time));
                EventTimeline timeline = new EventTimeline(sorted.Count);
                for (int i = 0; i < sorted.Count; i++)
                {
                    EventData eventData = data.FindEvent(sorted[i].name);
                    if (eventData == null) data.events.Add(eventData = new EventData(sorted[i].name));
                    timeline.SetFrame(i, new Event(sorted[i].time, eventData));
                }
                timelines.Add(timeline);
            }
            data.animations.Add(new Animation(animationName, timelines, duration));
            return this;
        }

        public SkeletonDataAsset Skin(string skinName)
        {
            if (data.FindSkin(skinName) == null) data.skins.Add(new Spine.Skin(skinName));
            return this;
        }

        /// <summary>Declares a slot, optionally with the attachment it shows in the setup pose.</summary>
        public SkeletonDataAsset Slot(string slotName, string setupAttachment = null)
        {
            if (data.FindSlot(slotName) == null) data.slots.Add(new SlotData(slotName, setupAttachment));
            return this;
        }

        public SkeletonData GetSkeletonData(bool quiet)
        {
            if (data == null && !quiet) Debug.LogError("SkeletonDataAsset " + name + " holds no skeleton data.");
            return data;
        }
    }
}
