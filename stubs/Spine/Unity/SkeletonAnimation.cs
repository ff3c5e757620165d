// Stand-in for spine-unity's SkeletonAnimation component (Spine runtime, not available here); nothing is drawn.
using UnityEngine;

namespace Spine.Unity
{
    /// <summary>
    /// Builds a Skeleton and an AnimationState from skeletonDataAsset (at Awake, or on Initialize), then
    /// advances the state every Update by Time.deltaTime x timeScale.
    /// </summary>
    [RequireComponent(typeof(MeshRenderer), typeof(MeshFilter))]
    public class SkeletonAnimation : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        /// <summary>Skin set when the skeleton is built (none when empty).</summary>
        public string initialSkinName;
        public float timeScale = 1;

        [System.NonSerialized] public AnimationState state;
        [System.NonSerialized] public Skeleton skeleton;

        public Skeleton Skeleton { get { return skeleton; } }
        public bool valid { get { return state != null && skeleton != null; } }

        /// <summary>Builds skeleton and state from the data asset; does nothing when already built unless overwrite.</summary>
        public void Initialize(bool overwrite)
        {
            if (valid && !overwrite) return;
            state = null;
            skeleton = null;
            SkeletonData data = skeletonDataAsset == null ? null : skeletonDataAsset.GetSkeletonData(false);
            if (data == null)
            {
                Debug.LogError("Missing SkeletonData asset on " + name);
                return;
            }
            skeleton = new Skeleton(data);
            if (!string.IsNullOrEmpty(initialSkinName)) skeleton.SetSkin(initialSkinName);
            state = new AnimationState(new AnimationStateData(data));
        }

        private void Awake()
        {
            if (skeletonDataAsset != null) Initialize(false);
        }

        private void Update()
        {
            if (state != null) state.Update(Time.deltaTime * timeScale);
        }
    }

    /// <summary>Named by the game's MeshGeneratorBuffers; generates nothing here.</summary>
    public class MeshGenerator
    {
    }
}
