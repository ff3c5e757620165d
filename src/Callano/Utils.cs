/*
 * Extension helpers for Spine: two start an animation on a track and move its playhead, either to
 * a random point or to a fraction of its length. The other two look up data in the skeleton's
 * animations by name, logging an error and returning 0 when nothing matches.
 */
using UnityEngine;
using Spine;
using Spine.Unity;

namespace Callano
{
    public static class Utils
    {
        public static TrackEntry SetAnimationAtRandomFrame(this Spine.AnimationState state, int trackIndex, string animationName, bool loop = true)
        {
            TrackEntry track = state.SetAnimation(trackIndex, animationName, loop);
            // Random.Range with floats includes both ends, so the start can be anywhere from 0 to
            // the full duration, and skeletons started on the same frame end up out of phase.
            track.TrackTime = Random.Range(0f, track.Animation.Duration);

            return track;
        }

        public static TrackEntry SetAnimationWithDuration(this Spine.AnimationState state, int trackIndex, string animationName, bool loop, float progress)
        {
            TrackEntry track = state.SetAnimation(trackIndex, animationName, loop);
            // Lerp clamps progress to 0–1 and scales it to a percentage of the animation length.
            // For example, 0.5 starts the track halfway through.
            progress = Mathf.Lerp(0f, 100f, progress);
            // Example: a 2 s animation with progress 0.25 gives 25, and 2 * 25 / 100 = 0.5 s.
            track.TrackTime = track.Animation.Duration * progress / 100f;

            return track;
        }

        public static float GetAnimationDuration(this Skeleton skeleton, string animationName)
        {
            Spine.Animation[] animations = skeleton.data.animations.Items;

            // Linear search, and the first animation whose name is exactly equal wins.
            for (int i = 0; i < animations.Length; i++)
            {
                if (animations[i].name == animationName)
                {
                    return animations[i].duration;
                }
            }

            Debug.LogError(string.Format("The skeleton {0} does not have the required animation: {1}", (skeleton.Data.Name != null) ? skeleton.Data.Name : skeleton.Skin.Name, animationName));
            // A missing animation yields 0, the same as a zero-length one, so only the log tells
            // them apart.
            return 0f;
        }

        public static float GetAnimationEventTime(this Skeleton skeleton, string eventName)
        {
            // Built only to get the EventTimeline type; the check below is an exact type match, so
            // subclasses are skipped.
            EventTimeline timelineType = new EventTimeline(0);

            foreach (Spine.Animation animation in skeleton.Data.animations.Items)
            {
                foreach (Timeline timeline in animation.timelines)
                {
                    if (timeline.GetType().Equals(timelineType.GetType()))
                    {
                        foreach (Spine.Event ev in ((EventTimeline)timeline).Events)
                        {
                            if (ev.Data.name == eventName)
                            {
                                // The time is measured from the start of the animation that holds
                                // the event, and the first match across all animations is taken.
                                return ev.time;
                            }
                        }
                    }
                }
            }

            Debug.LogError(string.Format("The skeleton {0} does not have the required event: {1}", (skeleton.Data.Name != null) ? skeleton.Data.Name : skeleton.Skin.Name, eventName));
            return 0f;
        }
    }
}
