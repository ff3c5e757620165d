/*
 * Drives a Spine-animated bamboo mat that spins out to a point and back after one click, then
 * hands off to RolesController.Instance.CuttingSushi. Activate arms it, OnMouseDown calls Action
 * to start the "BambooSpinStart" clip, and OnComplete chains the tweens and looping clips that
 * follow. The isActive and isDown flags gate clicks and animation callbacks. Start records
 * positions and the mask material, and Init() puts them back for another round. LateUpdate keeps a
 * mask sprite following m_Target.
 */
using DG.Tweening;
using Spine;
using Spine.Unity;
using System;
using Tutorial;
using UnityEngine;
using UnityEngine.UI;

namespace Roles
{
    public class MoveBambukUpScript : MonoBehaviour
    {
        [SerializeField]
        private Transform m_MovePosition;

        [SerializeField]
        private GameObject m_Roles;

        [SerializeField]
        private GameObject m_Mask;

        [SerializeField]
        private Transform m_Target;

        private MeshRenderer m_MeshRenderer;
        private SkeletonAnimation m_SkeletonAnimation;
        /// <summary>
        /// Skin names chosen by Init(int); an index outside 0 to 2 throws.
        /// </summary>
        private string[] m_Skin = new string[] { "Bamboo1", "Bamboo2", "Bamboo3" };

        /// <summary>
        /// Set by Activate and cleared when "BambooSpinEnd" completes or by Init(). Clicks, the
        /// roles event and the completion chain all check it.
        /// </summary>
        private bool isActive;
        /// <summary>
        /// Set on the first accepted click and cleared only by Init(), so the spin can start once
        /// per round.
        /// </summary>
        private bool isDown;
        /// <summary>
        /// Start records this, but it is overwritten when the spin-start clip completes and then
        /// serves as the return target.
        /// </summary>
        private Vector2 m_StartPosition;
        private Material m_StartMaskMaterial;
        private Vector3 m_SkeletonAnimationStartPosition;
        private TutorialItem[] tutorial;

                        void Start()
        {
            // Init(int) can run before Unity calls Start, so the component and its state are
            // fetched only when still missing.
            if (m_SkeletonAnimation == null)
            {
                m_SkeletonAnimation = gameObject.GetComponent<SkeletonAnimation>();
            }
            if (m_SkeletonAnimation.state == null)
            {
                m_SkeletonAnimation.Initialize(false);
            }
            // Init(int) may also call Start, so each handler is removed first to stay subscribed
            // once.
            m_SkeletonAnimation.state.Complete -= OnComplete;
            m_SkeletonAnimation.state.Complete += OnComplete;
            m_SkeletonAnimation.state.Event -= OnEvent;
            m_SkeletonAnimation.state.Event += OnEvent;

            m_MeshRenderer = gameObject.GetComponent<MeshRenderer>();
            // The renderer stays hidden until Action shows it.
            m_MeshRenderer.enabled = false;
            m_StartPosition = transform.position;
            // Kept so Init() can undo the material swap done by HideMask.
            m_StartMaskMaterial = m_Mask.GetComponent<SpriteRenderer>().material;
            m_SkeletonAnimationStartPosition = m_SkeletonAnimation.transform.position;
        }

        private void OnEvent(TrackEntry trackEntry, Spine.Event e)
        {
            // Shows m_Roles when the clip reaches "SpinEndEvent1", but only during an active
            // round.
            if (e.data.name == "SpinEndEvent1" && isActive) 
            {
                m_Roles.SetActive(true);
            }
        }

        private void OnComplete(TrackEntry trackEntry)
        {
            if (isActive)
            {
                // Clearing isActive here makes any later completions and clicks do nothing until
                // Activate runs again.
                if (trackEntry.animation.name == "BambooSpinEnd")
                {
                    isActive = false;
                    gameObject.GetComponent<BoxCollider2D>().enabled = false;
                    RolesController.Instance.CuttingSushi();
                }
                else
                if(trackEntry.animation.name == "BambooSpinStart")
                {
                        // After the non-looping start clip, "BambooSpin2" loops during a 3-second
                        // linear move to m_MovePosition. On arrival the controller hides,
                        // "BambooSpin" loops during a 2.5-second move back, and then
                        // "BambooSpinEnd" plays once and ends the round in the branch above.
                        m_SkeletonAnimation.state.SetAnimation(0, "BambooSpin2", true);
                        m_StartPosition = gameObject.transform.position;
                        // The return point is raised above the current one; for example, a start
                        // at y 1.0 returns to y 1.225.
                        m_StartPosition.y += 0.225f;
                        gameObject.transform.DOMove(m_MovePosition.position, 3).SetId(RolesController.Instance.GetID()).SetEase(Ease.Linear).OnComplete(() => 
                        {
                            RolesController.Instance.Hide();
                            
                            AudioController.PlaySound("fx-13", AudioController.StreamGroup.FX);
                            m_SkeletonAnimation.state.SetAnimation(0, "BambooSpin", true);
                            gameObject.transform.DOMove(m_StartPosition, 2.5f).SetId(RolesController.Instance.GetID()).SetEase(Ease.Linear).OnComplete(() =>
                            {
                                m_SkeletonAnimation.state.SetAnimation(0, "BambooSpinEnd", false);
                            });
                        });
                }
            }
         }

        /// <summary>
        /// Swaps in the given material and hides the mask. Init() later restores the material saved
        /// in Start.
        /// </summary>
        public void HideMask(Material material)
        {
            m_MeshRenderer.enabled = false;
            m_Mask.GetComponent<SpriteRenderer>().material = material;
            m_Mask.SetActive(false);
        }

        /// <summary>
        /// Calls Start itself when it has not run yet, so the skeleton exists before the skin is
        /// set.
        /// </summary>
        public void Init(int index)
        {
            if (m_SkeletonAnimation == null)
            {
                Start();
            }
            if (m_SkeletonAnimation.state == null)
            {
                m_SkeletonAnimation.Initialize(false);
            }
            m_SkeletonAnimation.Skeleton.SetSkin(m_Skin[index]);
        }

        private void OnMouseDown()
        {
            // Both branches apply the same test, so GameMode does not change click handling here.
            if (!DataScript.Instance.GameMode)
            {
                if (isActive && !isDown)
                {
                    Action();
                }
            }
            else if (isActive && !isDown)
            {
                Action();
            }
        }

        private void Action() 
        {
            // Set first so that clicks during the spin are ignored.
            isDown = true;
                
            m_MeshRenderer.enabled = true;
            TutorialManager.Instance.Stop(false);
            // Resets the playback speed so the start clip runs at normal rate.
            m_SkeletonAnimation.state.TimeScale = 1;
            m_SkeletonAnimation.state.SetAnimation(0, "BambooSpinStart", false);
            
            
            AudioController.PlaySound("fx-13", AudioController.StreamGroup.FX);
        }

        private void OnMouseDrag()
        {
            if (DataScript.Instance.GameMode && isActive)
            {
            }
        }

        /// <summary>
        /// Arms the mat for a click. In tutorial mode it also queues three tap hints at the mat's
        /// position.
        /// </summary>
        public void Activate()
        {
            isActive = true;
            if (RolesController.Instance.isTutorial)
            {
                tutorial = new[] {
                    new TutorialItem(FingerAnimations.Tap, this.transform.position),
                    new TutorialItem(FingerAnimations.Tap, this.transform.position),
                    new TutorialItem(FingerAnimations.Tap, this.transform.position),
                };

                TutorialManager.Instance.Play(tutorial, 2f);
            }
        }

        /// <summary>
        /// Restores the state recorded in Start and re-enables the collider that the spin end
        /// turned off.
        /// </summary>
        public void Init()
        {
            m_SkeletonAnimation.transform.position = m_SkeletonAnimationStartPosition;
            m_MeshRenderer.enabled = false;
            m_Mask.GetComponent<SpriteRenderer>().material = m_StartMaskMaterial;
            m_Mask.SetActive(true);
            isActive = false;
            isDown = false;
            gameObject.GetComponent<BoxCollider2D>().enabled = true;
        }

        private void LateUpdate()
        {
            // Moves the mask at most 1 unit per frame toward the target; a gap of 3 units closes
            // in 3 frames.
            m_Mask.transform.position = Vector2.MoveTowards(m_Mask.transform.position, m_Target.transform.position, 1f);
        }
    }
}
