/*
 * Static helpers for a Spine finger character animated with DOTween. Init must run once with the
 * finger's SkeletonDataAsset before any tutorial primitive reads the *_LENGTH fields, because they
 * stay 0 until it does. The other helpers start Spine clips, possibly after a random delay, stop
 * tweens only while active, and make shallow copies and shuffled copies of lists and arrays.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections.Generic;
using System;
using Spine;
using Spine.Unity;

namespace IxlaLia {
  public static class FingerUtils {
    /// <summary>
    /// Duration in seconds that TapNHold uses when it is given a negative duration, so the hold
    /// runs until it is completed or killed, or for 1000 s.
    /// </summary>
    public static float INFINITY = 1000;

    /// <summary>
    /// Clip lengths in seconds, filled by Init; for swipe, zoom, point, twist and circle only one
    /// variant's length is read, and that value is used for every direction of the gesture.
    /// </summary>
    public static float SWIPE_ANIM_LEENGTH, TAP_ANIM_LENGTH, TAP_DOWN_ANIM_LENGTH,
    TAP_UP_ANIM_LENGTH, SHAKE_ANIM_LENGTH, ZOOM_ANIM_LENGTH, DOUBLE_TAP_ANIM_LENGTH,
    TWIST_ANIM_LENGTH, POINT_ANIM_LENGTH, WIPE_ANIM_LENGTH, CIRCLE_ANIM_LENGTH;

    /// <summary>
    /// Each name must match an animation in the skeleton data; a null asset makes every length 0
    /// through GetAnimLength.
    /// </summary>
    public static void Init(SkeletonDataAsset finger) {
      SWIPE_ANIM_LEENGTH = finger.GetAnimLength("Swipe_Up");
      TAP_ANIM_LENGTH = finger.GetAnimLength("Tap");
      TAP_DOWN_ANIM_LENGTH = finger.GetAnimLength("Tap_Down");
      TAP_UP_ANIM_LENGTH = finger.GetAnimLength("Tap_Up");
      SHAKE_ANIM_LENGTH = finger.GetAnimLength("Shake");
      ZOOM_ANIM_LENGTH = finger.GetAnimLength("Zoom_In");
      DOUBLE_TAP_ANIM_LENGTH = finger.GetAnimLength("Double_Tap");
      TWIST_ANIM_LENGTH = finger.GetAnimLength("Twist_ClockWise");
      POINT_ANIM_LENGTH = finger.GetAnimLength("Point_Up");
      WIPE_ANIM_LENGTH = finger.GetAnimLength("Wipe");
      CIRCLE_ANIM_LENGTH = finger.GetAnimLength("Circle_ClockWise");
    }

    /// <summary>
    /// Reads the duration in seconds from the skeleton data. A null asset logs an error and returns
    /// 0, so later tweens built from that length finish at once.
    /// </summary>
    public static float GetAnimLength(this SkeletonDataAsset asset, string name) {
      if(asset == null) {
        Debug.LogError("Finger Manager Is Not Initialised. Call  \"FingerManager.Init()\" in the main thread once");
        return 0;
      }
      return asset.GetSkeletonData(true).FindAnimation(name).Duration;
    }

    /// <summary>
    /// Sets clip1 on track 0 and queues clip2 after it. The delayed path waits a random time and
    /// then calls this method again with delay off, so the clip choice happens only in the else
    /// branch.
    /// </summary>
    public static void SetSpineAnimation(this SkeletonAnimation anim, string clip1, string clip2 = "", bool delay = false, float delayFrom = 0, float delayTo = 0, bool loop = false) {
      if(anim != null) {
        if(delay) {
          // The wait is Random.Range(delayFrom, delayTo); the SetUpdate(false) applied afterwards
          // makes the wait follow Time.timeScale.
          DOVirtual
          .DelayedCall(UnityEngine.Random.Range(delayFrom, delayTo), () => {
            SetSpineAnimation(anim, clip1, clip2, loop: loop);

          }, true)
          .SetUpdate(false);

        } else {
          // An empty clip1 leaves the current animation unchanged, even if clip2 is given.
          if(clip1 != string.Empty) {
            // When clip2 is given, clip1 plays once so that the queued clip can follow; otherwise
            // the loop flag applies to clip1.
            anim.state.SetAnimation(0, clip1, clip2 == string.Empty ? loop : false);
            if(clip2 != string.Empty) {
              anim.state.AddAnimation(0, clip2, loop, 0);
            }
          }
        }
      } else {
        Debug.Log("SetAnimation: Anim is null");
      }
    }

    /// <summary>
    /// Kills the tween only while it is active; null and finished tweens are left alone.
    /// </summary>
    public static void KillAndClear(this Tween tween) {
      if(tween != null) {
        if(tween.IsActive()) {
          tween.Kill();
          tween = null;
        }
      }
    }

    public static void KillAndClear(this Sequence seq) {
      if(seq != null) {
        if(seq.IsActive()) {
          // Kill(true) completes the sequence before killing it, so its end values and completion
          // callbacks are applied.
          seq.Kill(true);
          seq = null;
        }
      }
    }

    /// <summary>
    /// Shallow copy: the elements themselves are not cloned. A null array throws.
    /// </summary>
    public static T[] Copy<T>(T[] array) {
      T[] copy = new T[array.Length];

      for(int i = 0; i < array.Length; i++) {
        copy[i] = array[i];
      }

      return copy;
    }

    public static List<T> Copy<T>(List<T> list) {
      List<T> newList = new List<T>();

      for(int i = 0; i < list.Count; i++) {
        newList.Add(list[i]);
      }

      return newList;
    }

    public static TrackEntry SetAnimationAtRandomFrame(this AnimationState state, int trackIndex, string animationName, bool loop) {

      TrackEntry track = state.SetAnimation(trackIndex, animationName, loop);
      // Starts the clip at a random time between 0 and its duration, so objects that call this
      // together do not animate in step.
      track.TrackTime = UnityEngine.Random.Range(0, track.Animation.Duration);
      return track;
    }


    //Randomnization method 
    public static List<T> Shuffle<T>(this List<T> list) {


      int n = list.Count;
      // The work is done on a copy, so the caller's list keeps its order.
      List<T> newList = CopyList(list);
      // Fisher-Yates from the end. For 3 items: n=3 swaps index 2 with a random index from 0 to 2,
      // n=2 swaps index 1 with 0 or 1, and n=1 swaps index 0 with itself. Range(0, n) excludes n.
      while(n > 0) {
        int k = UnityEngine.Random.Range(0, n);
        T value = newList[n - 1];
        newList[n - 1] = newList[k];
        newList[k] = value;
        n--;
      }
      return newList;
    }

    public static List<T> CopyList<T>(this List<T> list) {

      int _n = list.Count;
      List<T> _newList = new List<T>();
      for(int i = 0; i < _n; i++) {
        _newList.Add(list[i]);
      }
      return _newList;
    }

    public static T[] CopyArray<T>(this T[] array) {

      int _n = array.Length;
      T[] _newArray = new T[_n];
      for(int i = 0; i < _n; i++) {
        _newArray[i] = array[i];
      }
      return _newArray;
    }
    //Randomnization method 
    public static T[] Shuffle<T>(this T[] array) {


      int n = array.Length;
      // Same backward swap loop as the list overload, run on a copy of the array.
      T[] newArray = CopyArray(array);
      while(n > 0) {
        int k = UnityEngine.Random.Range(0, n);
        T value = newArray[n - 1];
        newArray[n - 1] = newArray[k];
        newArray[k] = value;
        n--;
      }
      return newArray;
    }

  }
}
