/*
 * Runs a pan step. After Activate, a tap (GameMode off) or dragging the pan onto an outline
 * (GameMode on) moves it to m_MovePosition, plays the Spine "Take" animation and tweens it to
 * m_TakePosition. That animation's "MaskEvent" plays a sound, starts rice particles and slides a
 * mask to its finish, and the mask's arrival calls RolesController.Instance.TakeBambook. The
 * particles stop when "Take" ends. Every tween carries an id from
 * RolesController.Instance.GetID().
 */
namespace Roles
{
    using DG.Tweening;
    using Spine;
    using Spine.Unity;
    using Tutorial;
    using UnityEngine;

    public class PanScript : MonoBehaviour
    {
        [SerializeField]
        Transform m_MovePosition;
        [SerializeField]
        Transform m_TakePosition;
        [SerializeField]
        Transform m_RiseMask;
        [SerializeField]
        Transform m_MaskStartPosition;
        [SerializeField]
        Transform m_MaskFinishPosition;
        [SerializeField]
        ParticleSystem m_RiceDropParticle;
        [SerializeField]
        SpriteRenderer m_PanContur;

        Vector2 m_StartPosition;
        /// <summary>
        /// isActive opens input after Activate and closes when the pan is tapped or placed; isDown
        /// blocks repeated presses until MoveBack.
        /// </summary>
        bool isActive;
        bool isDown;
        /// <summary>
        /// Distance in world units within which a release over m_PanContur counts as placed.
        /// </summary>
        float range = 0.5f;

        SkeletonAnimation m_SkeletonAnimation;
        TutorialItem[] tutorial;

        void Start()
        {
            if(m_SkeletonAnimation == null)
            {
                m_SkeletonAnimation = gameObject.GetComponent<SkeletonAnimation>();
            }

            if(m_SkeletonAnimation.state == null)
            {
                // Initialize(false) builds the animation state if it does not exist yet, so the
                // handlers below can attach to it.
                m_SkeletonAnimation.Initialize(false);
            }

            m_SkeletonAnimation.state.End += OnEnd;
            m_SkeletonAnimation.state.Event += OnEvent;

            // Home position used by MoveBack.
            m_StartPosition = transform.position;
            m_RiceDropParticle.Stop();
        }

        void Update()
        {
            if(m_RiceDropParticle.isPlaying)
            {
                // The emission rate follows the helper's x, which MaskEvent tweens from 300 to 0
                // over 2 seconds, so the rice stream thins out to nothing.
                m_RiceDropParticle.emissionRate = m_MovePosition.position.x;
            }
        }

        void OnEnd(TrackEntry trackEntry)
        {
            if(trackEntry.animation.name == "Take")
            {
                m_RiceDropParticle.Stop();
            }
        }

        void OnEvent(TrackEntry trackEntry, Spine.Event e)
        {
            if (e.data.name == "MaskEvent")
            {
                AudioController.PlaySound("fx-3");
                m_MovePosition.transform.position = new Vector2(300f, 0f);
                m_MovePosition.DOMoveX(0f, 2f).SetId(RolesController.Instance.GetID());
                m_RiceDropParticle.Play();

                m_RiseMask.DOMove(m_MaskFinishPosition.position, 2.8f).OnComplete(() =>
                {
                    RolesController.Instance.TakeBambook();
                }).SetId(RolesController.Instance.GetID());
            }
        }

        void OnMouseDown()
        {
            if (isActive && !isDown)
            {
                // Any press while the pan is active stops the tutorial hints.
                TutorialManager.Instance.Stop();

                // In tap mode the whole sequence runs at once; in drag mode the press is only
                // marked and OnMouseUp decides the outcome.
                if (!DataScript.Instance.GameMode)
                {
                    isDown = true;
                    isActive = false;
                    Action();
                }
                else
                {
                    isDown = true;
                }
            }
        }

        void Action()
        {
            RolesController.Instance.StopAllCoroutines();
            gameObject.transform.DOMove(m_MovePosition.position, 1f).OnComplete(() =>
            {
                m_SkeletonAnimation.state.SetAnimation(0, "Take", false);
                gameObject.transform.DOMove(m_TakePosition.transform.position, 1f).SetId(RolesController.Instance.GetID());
            }).SetId(RolesController.Instance.GetID()).SetEase(Ease.Linear);
        }

        void OnMouseUp()
        {
            if (DataScript.Instance.GameMode && isActive)
            {
                // Released within 0.5 units: the outline is hidden, the pan is drawn at sorting
                // order 14 and the move-and-Take sequence runs with a 0.2 second first leg.
                // Otherwise the pan returns home.
                if (Vector2.Distance(gameObject.transform.position, m_PanContur.transform.position) < range)
                {
                    isActive = false;
                    m_PanContur.gameObject.SetActive(false);
                    DataScript.Instance.StopAnimation();
                    m_SkeletonAnimation.GetComponent<Renderer>().sortingOrder = 14;

                    transform.DOMove(m_MovePosition.position, 0.2f).OnComplete(() =>
                    {
                        m_SkeletonAnimation.state.SetAnimation(0, "Take", false);
                        gameObject.transform.DOMove(m_TakePosition.transform.position, 1f).SetId(RolesController.Instance.GetID());
                    }).SetId(RolesController.Instance.GetID()).SetEase(Ease.Linear);
                }
                else
                {
                    MoveBack();
                }
            }
        }

        void MoveBack()
        {
            isDown = false;
            transform.DOMove(m_StartPosition, 0.5f).SetId(RolesController.Instance.GetID());
        }

        void OnMouseDrag()
        {
            if (DataScript.Instance.GameMode && isActive)
            {
                // The pan follows the pointer in world space, offset half a unit left and up, with
                // z zeroed.
                Vector3 position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                position.z = 0f;
                position.x -= 0.5f;
                position.y += 0.5f;
                this.transform.position = position;
            }
        }

        public void Activate()
        {
            isActive = true;
            if (!DataScript.Instance.GameMode)
            {
                Vector3 position = transform.position;
                position.y += 0.7f;
                // Three tap hints placed 0.7 units above the pan.
                tutorial = new TutorialItem[3]
                {
                    new TutorialItem(FingerAnimations.Tap, position),
                    new TutorialItem(FingerAnimations.Tap, position),
                    new TutorialItem(FingerAnimations.Tap, position)
                };
            }
            else
            {
                m_PanContur.gameObject.SetActive(true);
                DataScript.Instance.StartAnimation(m_PanContur, 0.5f, false);

                Vector3 position = transform.position;
                position.y += 0.7f;

                // In drag mode the hint taps down above the pan and then travels along a one-point
                // path to the outline.
                Vector3[] path = new Vector3[1] { m_PanContur.transform.position };

                tutorial = new TutorialItem[2]
                {
                    new TutorialItem(FingerAnimations.Tap_Down, position, 0, false, 50, 0, "Default"),
                    new TutorialItem(FingerAnimations.None, position, path, false, 2f)
                };
            }
            TutorialManager.Instance.Play(tutorial, 2f, true, null, 3f);
        }
    }
}
