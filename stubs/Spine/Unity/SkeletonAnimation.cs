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
        public bool loop;
        public float timeScale = 1;
        [SerializeField] private string _animationName;

        [System.NonSerialized] public AnimationState state;
        [System.NonSerialized] public Skeleton skeleton;

        public AnimationState AnimationState { get { return state; } }
        public Skeleton Skeleton { get { return skeleton; } }
        public SkeletonDataAsset SkeletonDataAsset { get { return skeletonDataAsset; } }
        public bool valid { get { return state != null && skeleton != null; } }

        /// <summary>The animation on track 0. Set before the skeleton is built, it is played when it is.</summary>
        public string AnimationName
        {
            get
            {
                if (state == null) return _animationName;
                TrackEntry entry = state.GetCurrent(0);
                return entry == null ? null : entry.animation.name;
            }
            set
            {
                _animationName = value;
                if (state == null) return;
                if (string.IsNullOrEmpty(value)) state.ClearTrack(0);
                else state.SetAnimation(0, value, loop);
            }
        }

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
            if (!string.IsNullOrEmpty(_animationName)) state.SetAnimation(0, _animationName, loop);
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
