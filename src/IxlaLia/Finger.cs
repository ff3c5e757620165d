using Spine.Unity;
using UnityEngine;

namespace IxlaLia {
  /// <summary>
  /// The hint finger that the tutorial primitives move and animate.
  /// </summary>
  public class Finger : MonoBehaviour {
    private SkeletonAnimation m_Skeleton;

    /// <summary>
    /// The finger's skeleton data times every hint, so the lengths are read from it once here.
    /// </summary>
    private void Awake() {
      m_Skeleton = GetComponent<SkeletonAnimation>();
      FingerUtils.Init(m_Skeleton.skeletonDataAsset);
    }

    /// <summary>
    /// Plays clip1, then clip2 when it is not empty. A paused finger plays again.
    /// </summary>
    public void SetAnimation(string clip1, string clip2) {
      m_Skeleton.state.TimeScale = 1;
      m_Skeleton.SetSpineAnimation(clip1, clip2);
    }

    /// <summary>
    /// None as clip2 means no second clip.
    /// </summary>
    public void SetAnimation(FingerAnimations clip1, FingerAnimations clip2) {
      SetAnimation(Name(clip1), Name(clip2));
    }

    /// <summary>
    /// Freezes the clip where it is.
    /// </summary>
    public void Pause() {
      m_Skeleton.state.TimeScale = 0;
    }

    private static string Name(FingerAnimations clip) {
      return clip == FingerAnimations.None ? string.Empty : clip.ToString();
    }
  }
}
