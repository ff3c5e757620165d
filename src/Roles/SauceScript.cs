/*
 * Drives a sauce bottle with a Spine skeleton through taking, pouring and putting back, in two
 * input styles chosen by DataScript.Instance.GameMode. With GameMode false, a tap plays "Take";
 * its completion starts the looping "Pour", particles and sound, sends the bottle along a path and
 * fades both sauce sprites to white over `time` seconds, and the fade's end calls FinishPour,
 * whose "Put" completion calls RolesController.KitchenVan. With GameMode true, a press plays
 * "Take2", dragging moves the bottle, and Update pours while the sauce point is near the plate,
 * until m_NowTime reaches m_FinishTime. Activate must run before input has any effect, and Init
 * resets the flags and pour progress.
 */
using DG.Tweening;
using Alrelix;
using Spine.Unity;
using Tutorial;
using UnityEngine;

namespace Roles
{
    public class SauceScript : MonoBehaviour
    {
        /// <summary>
        /// Length in seconds of the tap-mode fade of both sauce sprites; the end of that fade
        /// triggers FinishPour.
        /// </summary>
        private float time = 5f;
        private float speed = 20f;
        /// <summary>
        /// Seconds of pouring, counted only while the particle object is active, that drag mode
        /// needs before it finishes; also the divisor of the sprite color ramp.
        /// </summary>
        private float m_FinishTime = 5f;

        [SerializeField] private Transform m_PlateTransform;
        [SerializeField] private Transform m_SauceTransform;
        [SerializeField] private Transform m_MovePosition;
        [SerializeField] private ParticleSystem m_Particle;
        [SerializeField] private SpriteRenderer m_Sauce;
        [SerializeField] private SpriteRenderer m_SauceSmall;

        SkeletonAnimation m_SkeletonAnimation;

        private Vector3 m_StartPosition;

        /// <summary>
        /// isActive gates every input handler and Update; isDown records that the bottle has been
        /// pressed.
        /// </summary>
        private bool isActive;
        private bool isDown;

        private Renderer m_SauceRenderer;
        private int m_StartSortingOrder;

        TutorialItem[] tutorial;
        private int random;

        /// <summary>
        /// True while "Take2" plays; Update neither starts nor cancels a pour until its completion
        /// clears this.
        /// </summary>
        private bool isTake2;
        /// <summary>
        /// True once a pour has started for the current stay over the plate; leaving the plate or
        /// releasing clears it, which also makes a pending delayed particle start return early.
        /// </summary>
        private bool isSauce;
        /// <summary>
        /// Accumulated pour time, kept across releases and passes over the plate; only Init sets it
        /// back to zero.
        /// </summary>
        private float m_NowTime;

        void Start()
        {
            m_StartPosition = this.transform.position;
            // The skeleton field is not serialized, so it is read from this object.
            if (m_SkeletonAnimation == null)
            {
                m_SkeletonAnimation = gameObject.GetComponent<SkeletonAnimation>();
            }
            // The state must exist before the Complete handler is attached on the next line.
            if (m_SkeletonAnimation.state == null)
            {
                m_SkeletonAnimation.Initialize(false);
            }
            m_SkeletonAnimation.state.Complete += OnComplete;

            // The original sorting order is kept so it can be restored after drag mode raises it
            // to 50.
            m_SauceRenderer = m_SkeletonAnimation.GetComponent<Renderer>();
            m_StartSortingOrder = m_SauceRenderer.sortingOrder;
        }

        public void Init()
        {
            isDown = false;
            isActive = false;
            m_NowTime = 0;
        }

        void OnComplete(Spine.TrackEntry trackEntry)
        {
            // All sequencing in tap mode happens here: each animation's completion starts the next
            // step.
            if (!DataScript.Instance.GameMode)
            {
                if (trackEntry.Animation.Name == "Take")
                {
                    m_SkeletonAnimation.state.SetAnimation(0, "Pour", true);
                    m_Particle.gameObject.SetActive(true);
                    AudioController.PlaySound("fx-16", AudioController.StreamGroup.FX, 1, true);
                    m_Particle.Play();
                    RolesController.Instance.ActivateRiceInPlate();
                    // The 4:3 resolution uses its own path name; every other resolution uses
                    // "Second".
                    if (DataScript.Instance.GetResolution() == DataScript.Resolutions._4x3)
                    {
                        transform.FollowPath("Second_4x3", speed, FollowType.Loop, FollowDirection.Forward);
                    }
                    else
                    {
                        transform.FollowPath("Second", speed, FollowType.Loop, FollowDirection.Forward);
                    }

                    // Both fades share the same duration, so they end together; only the m_Sauce
                    // tween carries the FinishPour callback.
                    m_SauceSmall.DOColor(Color.white, time).SetId(RolesController.Instance.GetID());
                    m_Sauce.DOColor(Color.white, time).SetId(RolesController.Instance.GetID()).OnComplete(FinishPour);
                }
                else if (trackEntry.Animation.Name == "Put")
                {
                    m_Particle.gameObject.SetActive(false);
                    AudioController.StopSound("fx-16");

                    // In tap mode the "Put" that FinishPour started is the last step, so the turn
                    // is handed on here.
                    RolesController.Instance.KitchenVan();
                }
            }
            else
            {
                if (trackEntry.Animation.Name == "Take2")
                {
                    // Clearing isTake2 lets Update start pouring on the next frame the sauce point
                    // is near the plate.
                    isTake2 = false;
                    m_SkeletonAnimation.state.SetAnimation(0, "Idle", true);
                }
                // A plain if, not else-if: "Put" is checked independently of the "Take2" case
                // above.
                if (trackEntry.Animation.Name == "Put")
                {
                    m_Particle.gameObject.SetActive(false);
                    AudioController.StopSound("fx-16");
                }
                else if (trackEntry.Animation.Name == "Pour2")
                {
                    m_SkeletonAnimation.state.SetAnimation(0, "Pour", true);
                    m_Particle.gameObject.SetActive(true);
                    AudioController.PlaySound("fx-16", AudioController.StreamGroup.FX, 1, true);
                    m_Particle.Play();
                    RolesController.Instance.ActivateRiceInPlate();
                }
            }
        }

        private void OnMouseDown()
        {
            if (!DataScript.Instance.GameMode)
            {
                if (isActive && !isDown)
                {
                    Action();
                }
            }
            else
            {
                if (isActive && !isDown)
                {
                    // Sorting order 50 draws the held bottle above the scene; only the finishing
                    // branch in Update restores the original order.
                    isDown = true;
                    isTake2 = true;
                    m_SkeletonAnimation.state.SetAnimation(0, "Take2", false);
                    m_SauceRenderer.sortingOrder = 50;
                    TutorialManager.Instance.Stop();
                }
            }
        }

        private void Action()
        {
            // Clearing isActive blocks any later tap; the rest runs from animation completions.
            isDown = true;
            isActive = false;
            TutorialManager.Instance.Stop();
            m_SkeletonAnimation.state.SetAnimation(0, "Take", false);
            // Moves the bottle to the pouring spot in 0.5 s while "Take" plays.
            transform.DOMove(m_MovePosition.position, 0.5f).SetEase(Ease.Linear).OnComplete(() => { }).SetId(RolesController.Instance.GetID());
        }

        private void OnMouseUp()
        {
            if (DataScript.Instance.GameMode)
            {
                // Releasing an active bottle sends it back and plays "Put"; clearing isDown stops
                // Update from pouring until the next press, while m_NowTime keeps its progress.
                if (isActive)
                {
                    Debug.Log("Up");
                    transform.DOMove(m_StartPosition, 0.5f).SetId(RolesController.Instance.GetID());
                    m_Particle.Stop();
                    m_Particle.gameObject.SetActive(false);
                    AudioController.StopSound("fx-16");
                    m_SkeletonAnimation.state.SetAnimation(0, "Put", false);

                    RolesController.Instance.DisableRiceInPlate();

                    isDown = false;
                    isSauce = false;
                }
            }
        }

        private void OnMouseDrag()
        {
            if (DataScript.Instance.GameMode)
            {
                if (isActive)
                {
                    if (isDown)
                    {
                        // The pointer is converted to world space with z zeroed; a fresh 0.1 s
                        // tween each frame makes the bottle trail the pointer rather than jump to
                        // it.
                        Vector3 currentPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                        currentPos.z = 0;
                        transform.DOMove(currentPos, 0.1f).SetId(RolesController.Instance.GetID());
                    }
                }
            }
        }

        public void Activate()
        {
            isActive = true;

            // The finger guide is shown only when RolesController reports a tutorial.
            if (RolesController.Instance.isTutorial)
            {
                if (!DataScript.Instance.GameMode)
                {
                    // All three slots hold the same tap item, placed one unit above the bottle.
                    tutorial = new TutorialItem[3];

                    tutorial[0] = new TutorialItem(FingerAnimations.Tap, new Vector3(transform.position.x, transform.position.y + 1, transform.position.z), 0, false);
                    tutorial[1] = tutorial[0];
                    tutorial[2] = tutorial[0];
                }
                else
                {
                    // Nine points circle the plate at 0.8 units, going below, left, above, right
                    // and again, each shifted up to 0.1 along its own axis; with the plate at
                    // (0,0) the first point lies between (0,-0.9) and (0,-0.7).
                    float range = 0.8f;
                    Vector3[] positions = new Vector3[]
                    {
                m_PlateTransform.position + new Vector3(0, -range+Random.Range(-0.1f,0.1f), 0),
                m_PlateTransform.position + new Vector3(-range+Random.Range(-0.1f,0.1f), 0, 0),
                m_PlateTransform.position + new Vector3(0, range+Random.Range(-0.1f,0.1f), 0),
                m_PlateTransform.position + new Vector3(range+Random.Range(-0.1f,0.1f), 0, 0),
                m_PlateTransform.position + new Vector3(0, -range+Random.Range(-0.1f,0.1f), 0),
                m_PlateTransform.position + new Vector3(-range+Random.Range(-0.1f,0.1f), 0, 0),
                m_PlateTransform.position + new Vector3(0, range+Random.Range(-0.1f,0.1f), 0),
                m_PlateTransform.position + new Vector3(range+Random.Range(-0.1f,0.1f), 0, 0),
                m_PlateTransform.position + new Vector3(0, -range+Random.Range(-0.1f,0.1f), 0),
                    };


                    tutorial = new TutorialItem[2];

                    tutorial[0] = new TutorialItem(FingerAnimations.Tap_Down, new Vector3(transform.position.x, transform.position.y + 1, transform.position.z), 0, false);
                    tutorial[1] = new TutorialItem(FingerAnimations.None, new Vector3(transform.position.x, transform.position.y + 1, transform.position.z), positions, false, 4.5f);
                }



                TutorialManager.Instance.Play(tutorial);
            }
        }

        private void Update()
        {
            if (isActive)
            {
                if (DataScript.Instance.GameMode)
                {
                    if (isDown)
                    {
                        // Distance is measured from m_SauceTransform, not the bottle root, to the
                        // plate on x and y only.
                        if (Vector2.Distance(m_SauceTransform.position, m_PlateTransform.position) < 1.3f)
                        {
                            // Starts the pour once on entering range, and not while "Take2" is
                            // still playing.
                            if (!isSauce && !isTake2)
                            {
                                m_SkeletonAnimation.state.SetAnimation(0, "Pour", true);
                                // Particles, sound and rice start 0.25 s later; the final true
                                // makes the delay ignore Time.timeScale.
                                DOVirtual.DelayedCall(0.25f, () =>
                                {
                                    // Released or moved off the plate in the meantime.
                                    if (!isSauce) { return; }
                                    m_Particle.gameObject.SetActive(true);
                                    AudioController.PlaySound("fx-16", AudioController.StreamGroup.FX, 1, true);
                                    m_Particle.Play();
                                    RolesController.Instance.ActivateRiceInPlate();
                                }, true).SetId(RolesController.Instance.GetID());

                                // Set right after scheduling, so the delayed call sees true unless
                                // the bottle left the plate or was released first.
                                isSauce = true;
                            }

                            if (m_NowTime < m_FinishTime)
                            {
                                // Time only counts once the delayed start has activated the
                                // particles. For example, after 2.5 s of 5 the color is white
                                // times 0.5, which also halves alpha.
                                if (m_Particle.gameObject.activeInHierarchy)
                                {
                                    m_NowTime += Time.deltaTime;
                                    m_SauceSmall.color = Color.white * (m_NowTime / m_FinishTime);
                                    m_Sauce.color = Color.white * (m_NowTime / m_FinishTime);
                                }
                            }
                            else
                            {
                                // Finishing clears isActive, which ends all input and Update work,
                                // then restores the sorting order and hands on the turn.
                                isActive = false;
                                transform.DOMove(m_StartPosition, 0.5f).SetId(RolesController.Instance.GetID());
                                m_Particle.Stop();
                                m_Particle.gameObject.SetActive(false);
                                m_SkeletonAnimation.state.SetAnimation(0, "Put", false);
                                m_SauceRenderer.sortingOrder = m_StartSortingOrder;

                                RolesController.Instance.DisableRiceInPlate();
                                RolesController.Instance.KitchenVan();
                            }
                        }
                        else if (!isTake2)
                        {
                            Debug.Log("Range");
                            m_Particle.Stop();
                            m_Particle.gameObject.SetActive(false);
                            if (isSauce)
                            {
                                m_SkeletonAnimation.state.SetAnimation(0, "Idle", true);
                            }
                            AudioController.StopSound("fx-16");
                            RolesController.Instance.DisableRiceInPlate();

                            isSauce = false;
                        }
                    }
                }
            }
        }

        private void FinishPour()
        {
            // The tap-mode path follow is looping, so it must be stopped before the bottle is sent
            // back.
            transform.StopFollowing();
            transform.DOMove(m_StartPosition, 0.5f).SetId(RolesController.Instance.GetID());

            m_Particle.Stop();
            m_Particle.gameObject.SetActive(false);
            // Sound is stopped later, when "Put" completes in OnComplete.
            m_SkeletonAnimation.state.SetAnimation(0, "Put", false);

            RolesController.Instance.DisableRiceInPlate();
        }
    }
}
