/*
 * Plays a Spine animation on a clickable map level and reveals its LocationScript entries when the
 * level is tapped. OnMouseDown plays a click sound and stops the tutorial. OnMouseUpAsButton then
 * reveals the locations if the level matches DataScript's map level index, or if CurrentStage is
 * negative, in which case MapController.Hide is called first. Either way it disables the collider
 * afterwards. The isDown and isActive flags are shared across the mouse handlers, and Hide resets
 * them so the level can be tapped again. OnCLick performs the same reveal directly, without those
 * checks.
 */
using FenveFen;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Map
{
    public class MapLevelScript : MonoBehaviour
    {
        #region Public variables
        /// <summary>
        /// Compared with DataScript.Instance.GetMapLevelIndex() and passed to MapController.Hide,
        /// so it must use the same numbering as both.
        /// </summary>
        public int m_SceneType = 0;
        #endregion

        #region Inspector variables
        [SerializeField]
        LocationScript[] m_Locations;
        #endregion

        #region Private variables
        SkeletonAnimation m_SkeletonAnimation;
        bool isDown;
        bool isActive = true;

        PolygonCollider2D m_Collider;
        #endregion

        #region Methods
        void Start()
        {
            m_SkeletonAnimation = gameObject.GetComponent<SkeletonAnimation>();

            // The Spine component may not have built its animation state yet when Start runs;
            // initializing it here lets the Complete subscription below work.
            if (m_SkeletonAnimation.state == null)
            {
                m_SkeletonAnimation.Initialize(false);
            }

            m_SkeletonAnimation.state.Complete += OnComplete;

            m_Collider = gameObject.GetComponent<PolygonCollider2D>();
        }

        void OnComplete(Spine.TrackEntry trackEntry)
        {
            // Animation "3" is set without looping, so once it finishes this returns the level to
            // animation "1"; other animations end without a change.
            if (trackEntry.animation.name == "3")
            {
                m_SkeletonAnimation.state.SetAnimation(0, "1", false);
            }
        }

        private void OnMouseDown() 
            {
            // Guards the sound and the tutorial stop so they run once per press; OnMouseUp clears
            // the flag.
            if (!isDown)
            {
                isDown = true;

                AudioController.PlaySound("TestButtonClick", AudioController.StreamGroup.FX, 1f, false, 1f);
                Tutorial.TutorialManager.Instance.Stop(false);
            }
        }

        private void OnMouseUpAsButton()
        {
            
            if (isActive)
            {
                if (isDown)
                {
                    // The level matching the current map index always reveals its locations. Any
                    // other level reveals them only while CurrentStage is negative.
                    if (m_SceneType == DataScript.Instance.GetMapLevelIndex())
                    {
                        m_SkeletonAnimation.state.SetAnimation(0, "3", false);

                        for (int i = 0; i < m_Locations.Length; i++)
                        {
                            m_Locations[i].View();
                        }
                    }
                    else
                    {
                        if (DataScript.Instance.CurrentStage < 0)
                        {
                            MapController.Instance.Hide(m_SceneType);

                            m_SkeletonAnimation.state.SetAnimation(0, "3", false);

                            for (int i = 0; i < m_Locations.Length; i++)
                            {
                                m_Locations[i].View();
                            }
                        }
                    }
                }

                // This runs whenever the level is active, even when neither branch above ran, so
                // any release over the collider locks the level until Hide is called.
                isActive = false;
                m_Collider.enabled = false;
            }
            
        }

        void OnMouseUp()
        {
            isDown = false;
        }

        /// <summary>
        /// Reverses the reveal: the level becomes clickable again, its collider is re-enabled,
        /// animation "1" is restored and every location is hidden.
        /// </summary>
        public void Hide()
        {
            isActive = true;
            m_Collider.enabled = true;
            m_SkeletonAnimation.state.SetAnimation(0, "1", false);
            for (int i = 0; i < m_Locations.Length; i++)
            {
                m_Locations[i].Hide();
            }
        }

        /// <summary>
        /// Unlike the mouse path, this leaves the collider enabled. Because isActive is false,
        /// later releases over it do nothing until Hide.
        /// </summary>
        public void OnCLick()
        {
            isDown = true;
            isActive = false;

            AudioController.PlaySound("TestButtonClick", AudioController.StreamGroup.FX, 1f, false, 1f);

            m_SkeletonAnimation.state.SetAnimation(0, "3", false);
            for (int i = 0; i < m_Locations.Length; i++)
            {
                m_Locations[i].View();
            }
        }

        #endregion
    }
}
