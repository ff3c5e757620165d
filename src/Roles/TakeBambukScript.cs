/*
 * Moves a Spine bamboo piece to a spot, spins it on to an end point and starts painting and
 * rolling for its `type`. With GameMode false a tap on an active piece runs Action; with GameMode
 * true the piece is dragged and must be dropped within `range` of m_BambooContur, otherwise
 * MoveBack returns it. Both routes disable all bamboo pieces, then chain the same steps: move to
 * m_MovePosition, start looping sound and "BambooSpin", tween to m_EndPosition over 2 s, then call
 * RiceAndSauce(type) and hide the piece. Init restores the piece for reuse.
 */
using DG.Tweening;
using Spine.Unity;
using Tutorial;
using UnityEngine;

namespace Roles
{
    public class TakeBambukScript : MonoBehaviour
    {
        public PaintingBambuk m_Painting;
        public MoveBambukUpScript m_MoveBambuk;

        [SerializeField] private SkeletonAnimation m_Bambuk;
        [SerializeField] private Transform m_MovePosition;
        [SerializeField] private Transform m_EndPosition;
        [SerializeField] private SpriteRenderer m_BambooContur;

        /// <summary>
        /// Passed unchanged to AutoDraw, MoveBambuk.Init and RiceAndSauce.
        /// </summary>
        public int type = 0;

        private bool isActive;
        private bool isDown;

        private Vector3 m_StartPosition;

        TutorialItem[] tutorial;
        /// <summary>
        /// Maximum drop distance on x and y from the contour.
        /// </summary>
        private float range = 0.5f;

        void Start()
        {
            m_StartPosition = m_Bambuk.transform.position;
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
                if (isActive)
                {
                    // Kills a running MoveBack tween so it does not fight the new drag.
                    transform.DOKill();

                    m_Bambuk.GetComponent<Renderer>().sortingOrder = 50;
                    // The tutorial is stopped only on the first grab after activation or after
                    // MoveBack.
                    if (!isDown)
                    {
                        isDown = true;
                        TutorialManager.Instance.Stop();
                    }
                }
            }

        }

        private void Action()
        {
            isDown = true;
            isActive = false;
            TutorialManager.Instance.Stop();
            RolesController.Instance.DisableAllBambuk();

            // Order 11 while travelling to the spot, then 2 once spinning starts.
            m_Bambuk.GetComponent<Renderer>().sortingOrder = 11;
            m_Bambuk.transform.DOMove(m_MovePosition.position, 1f).SetEase(Ease.Linear).OnComplete(() =>
            {
                AudioController.PlaySound("fx-13", AudioController.StreamGroup.FX, 1, true);
                m_Bambuk.GetComponent<Renderer>().sortingOrder = 2;
                m_Bambuk.state.SetAnimation(0, "BambooSpin", true);
                m_Bambuk.transform.DOMove(m_EndPosition.position, 2f).SetId(RolesController.Instance.GetID()).OnComplete(() =>
                {
                    RolesController.Instance.RiceAndSauce(type);
                    m_Bambuk.gameObject.SetActive(false);
                    AudioController.StopSound("fx-13");
                });
                // Painting and rolling start together with the spin, running alongside the 2 s
                // tween.
                m_Painting.AutoDraw(m_Bambuk.gameObject, type);
                m_MoveBambuk.Init(type);
            }).SetId(RolesController.Instance.GetID());
        }

        private void OnMouseDrag()
        {
            if (DataScript.Instance.GameMode)
            {
                if (isActive)
                {
                    // The piece is placed directly, 0.5 left of and 0.5 above the pointer; this
                    // moves this object's transform, while the tweens after a drop move
                    // m_Bambuk's.
                    Vector3 currentPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                    currentPos.z = 0;
                    currentPos.x -= 0.5f;
                    currentPos.y += 0.5f;
                    transform.position = currentPos;
                }
            }
        }

        private void OnMouseUp()
        {
            if (DataScript.Instance.GameMode)
            {
                if (isActive)
                {
                    // For example, a drop 0.4 units from the contour is accepted and one 0.6 units
                    // away goes back.
                    if (Vector2.Distance(gameObject.transform.position, m_BambooContur.transform.position) < range)
                    {
                        isActive = false;
                        RolesController.Instance.DisableAllBambuk();
                        m_BambooContur.gameObject.SetActive(false);

                        // A drop snaps to the spot in 0.2 s instead of Action's 1 s, then runs the
                        // same spin chain.
                        m_Bambuk.transform.DOMove(m_MovePosition.position, 0.2f).SetEase(Ease.Linear).SetId(RolesController.Instance.GetID()).OnComplete(() =>
                        {
                            AudioController.PlaySound("fx-13", AudioController.StreamGroup.FX, 1, true);
                            m_Bambuk.GetComponent<Renderer>().sortingOrder = 2;
                            m_Bambuk.state.SetAnimation(0, "BambooSpin", true);
                            m_Bambuk.transform.DOMove(m_EndPosition.position, 2f).SetId(RolesController.Instance.GetID()).OnComplete(() =>
                            {
                                RolesController.Instance.RiceAndSauce(type);
                                m_Bambuk.gameObject.SetActive(false);
                                AudioController.StopSound("fx-13");
                            });
                            m_Painting.AutoDraw(m_Bambuk.gameObject, type);
                            m_MoveBambuk.Init(type);
                        });
                    }
                    else
                    {
                        MoveBack();
                    }
                }
            }
        }

        private void MoveBack()
        {
            // Clearing isDown makes the next grab stop the tutorial again.
            isDown = false;
            transform.DOMove(m_StartPosition, 0.5f).OnComplete(() =>
            {
                m_Bambuk.GetComponent<Renderer>().sortingOrder = 2;
            }).SetId(RolesController.Instance.GetID());
        }

        /// <summary>
        /// In tap mode the finger guide needs both the argument and RolesController's tutorial
        /// flag; in drag mode the contour is shown whenever the argument is true, and the drag
        /// guide needs both.
        /// </summary>
        public void Activate(bool isTutorial = false)
        {
            isActive = true;

            if (!DataScript.Instance.GameMode)
            {
                if (RolesController.Instance.isTutorial && isTutorial)
                {
                    tutorial = new TutorialItem[3];

                    tutorial[0] = new TutorialItem(FingerAnimations.Tap, transform.position);
                    tutorial[1] = new TutorialItem(FingerAnimations.Tap, transform.position);
                    tutorial[2] = new TutorialItem(FingerAnimations.Tap, transform.position);

                    TutorialManager.Instance.Play(tutorial);
                }
            }
            else
            {
                if (isTutorial)
                {
                    m_BambooContur.gameObject.SetActive(true);

                    DataScript.Instance.StartAnimation(m_BambooContur, 0.5f, false);

                    if (RolesController.Instance.isTutorial)
                    {
                        Vector3[] positions = new Vector3[]
                        {
                        transform.position, m_BambooContur.transform.position
                        };

                        tutorial = new TutorialItem[3];
                        tutorial[0] = new TutorialItem(FingerAnimations.Tap_Down, transform.position);
                        // Demonstrates dragging from the piece to the contour between the press
                        // and release items.
                        tutorial[1] = new TutorialItem(FingerAnimations.None, transform.position, positions, false, 1.5f);
                        tutorial[2] = new TutorialItem(FingerAnimations.Tap_Up, m_BambooContur.transform.position);

                        TutorialManager.Instance.Play(tutorial);
                    }
                }
            }
        }

        public void Disable()
        {
            isActive = false;
        }

        /// <summary>
        /// Resets painting, returns the piece to its recorded start, shows it again and sets
        /// "BambooSpinIdle"; the contour is left as it is.
        /// </summary>
        public void Init()
        {
            m_Painting.Init();
            m_Bambuk.transform.position = m_StartPosition;
            m_Bambuk.gameObject.SetActive(true);
            m_Bambuk.state.SetAnimation(0, "BambooSpinIdle", false);

            isActive = false;
            isDown = false;
        }
    }
}
