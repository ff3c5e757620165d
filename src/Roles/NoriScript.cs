/*
 * Moves a nori sheet onto a target point and then calls RolesController.Instance.TakeRice. When
 * GameMode is off, a tap flies the sheet there by itself; when it is on, the player drags the
 * sheet and releases it near the target. Start records the sheet's position, scale, material and
 * sorting order, which Init and MoveBack later restore. The isActive and isDown flags decide which
 * input is accepted. On arrival the sheet drops to sorting order 2 and takes the splatter material
 * from DataScript.
 */
using DG.Tweening;
using System;
using Tutorial;
using UnityEngine;
using UnityEngine.UI;

namespace Roles
{
   public class NoriScript : MonoBehaviour
    {
        [SerializeField]
        private Transform m_MovePosition;
        [SerializeField]
        private Transform m_Nori;
        
        private SpriteRenderer m_NoriSpriteRenderer;
        private Vector3 m_NoriStartPosition;
        private Vector3 m_NoriStartScale;
        private Material m_StartMaterial;
        private int m_StartSortingOrder;
        /// <summary>
        /// Activate sets this and a successful placement clears it; Init() leaves it unchanged.
        /// </summary>
        private bool isActive;
        /// <summary>
        /// Marks a press in progress. MoveBack and Init() clear it so the sheet can be picked up
        /// again.
        /// </summary>
        private bool isDown;

        private TutorialItem[] tutorial;

                    /// <summary>
                    /// The values captured here are the baseline for Init and MoveBack, so Start
                    /// must run before either one.
                    /// </summary>
                    void Start()
        {
            m_NoriStartPosition = m_Nori.transform.position;
            m_NoriStartScale = m_Nori.transform.localScale;
            m_NoriSpriteRenderer = m_Nori.GetComponent<SpriteRenderer>();
            m_StartMaterial = m_NoriSpriteRenderer.material;
            m_StartSortingOrder = m_NoriSpriteRenderer.sortingOrder;
        }

        private void OnMouseDown()
        {
            if (!DataScript.Instance.GameMode)
            {
                if (isActive && !isDown)
                {
                    // In tap mode the sheet is disarmed at once and Action completes the placement
                    // without further input.
                    isDown = true;
                    isActive = false;
                    // Order 50 draws the sheet above other sprites while it is carried; on landing
                    // the order drops to 2.
                    m_NoriSpriteRenderer.sortingOrder = 50;
                    Action(); 
                    TutorialManager.Instance.Stop(false);
                }
            }
            else
            if (isActive && !isDown)
            {
                // In drag mode a press only enlarges and lifts the sheet. isActive stays true, so
                // OnMouseDrag and OnMouseUp still respond.
                isDown = true;
                m_Nori.transform.DOScale(1.05f, 0.5f).SetId(RolesController.Instance.GetID());
                m_NoriSpriteRenderer.sortingOrder = 50;
                TutorialManager.Instance.Stop(false);
                
            }
        }

        private void Action()
        {
            
            AudioController.PlaySound("fx-1", AudioController.StreamGroup.FX);
            // Scale and move both take 1 second, so the sheet finishes growing as it lands.
            m_Nori.transform.DOScale(1.05f, 1).SetId(RolesController.Instance.GetID());
            m_Nori.transform.DOMove(m_MovePosition.position, 1).SetId(RolesController.Instance.GetID()).SetEase(Ease.Linear).OnComplete(() => 
            {
                m_NoriSpriteRenderer.sortingOrder = 2;
                m_NoriSpriteRenderer.material = DataScript.Instance.GetSplatter();
                RolesController.Instance.TakeRice();
            });
        }

        private void OnMouseDrag()
        {
            if (DataScript.Instance.GameMode && isActive)
            {
               Vector3 position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
               // z is forced to 0 so the dragged sheet stays in the sprite plane.
               position.z = 0;
               m_Nori.transform.position = position;
            }
        }

        private void OnMouseUp()
        {
            if (DataScript.Instance.GameMode && isActive)
            {
                // Drop tolerance: a release 0.2 units away snaps onto the target in 0.1 seconds,
                // while a release 0.5 away sends the sheet back.
                if (Vector2.Distance(m_Nori.transform.position, m_MovePosition.position) < 0.3f)
                {                    
                    // Cleared before the snap tween so that later drags cannot move the sheet
                    // while it settles.
                    isActive = false;
                    AudioController.PlaySound("fx-1", AudioController.StreamGroup.FX);
                    m_Nori.transform.DOScale(1.05f, 0.1f).SetId(RolesController.Instance.GetID());
                    m_Nori.transform.DOMove(m_MovePosition.position, 0.1f).SetId(RolesController.Instance.GetID()).SetEase(Ease.Linear).OnComplete(() =>
                    {
                        // Hides the target marker that Activate shows in drag mode.
                        m_MovePosition.gameObject.SetActive(false);                        
                        m_NoriSpriteRenderer.sortingOrder = 2;
                        m_NoriSpriteRenderer.material = DataScript.Instance.GetSplatter();
                        RolesController.Instance.TakeRice();
                    });
                }
                else
                {
                    MoveBack();
                }
            }
        }

        /// <summary>
        /// In tap mode the three tap hints play whether or not a tutorial is running. In drag mode
        /// the target marker is shown, and during a tutorial a press-drag-release hint leads to the
        /// target.
        /// </summary>
        public void Activate()
        {
            isActive = true;
            
            if (!DataScript.Instance.GameMode)
            {
                tutorial = new[] {
                    new TutorialItem(FingerAnimations.Tap, this.transform.position),
                    new TutorialItem(FingerAnimations.Tap, this.transform.position),
                    new TutorialItem(FingerAnimations.Tap, this.transform.position),
                };

                TutorialManager.Instance.Play(tutorial, 2f);
            }
            else
            {
                m_MovePosition.gameObject.SetActive(true);
                DataScript.Instance.StartAnimation(m_MovePosition.GetComponent<SpriteRenderer>(), 0.5f, false);
                if (RolesController.Instance.isTutorial)
                {
                    // The hint path holds one point, which is a copy of the target position.
                    Vector3[] path = new[] { new Vector3(m_MovePosition.position.x, m_MovePosition.position.y, m_MovePosition.position.z) };

                    tutorial = new[] {
                    new TutorialItem(FingerAnimations.Tap_Down, this.transform.position),
                    new TutorialItem(FingerAnimations.None, this.transform.position, path, false, 1.2f),
                    new TutorialItem(FingerAnimations.Tap_Up, m_MovePosition.position),
                    };

                    TutorialManager.Instance.Play(tutorial, 2f);
                }
            }
        }

        public void Hide()
        {
            m_Nori.gameObject.SetActive(false);
        }

        /// <summary>
        /// Restores the values Start saved and clears isDown. The sheet must be activated again
        /// before input is accepted.
        /// </summary>
        public void Init()
        {
            m_Nori.gameObject.SetActive(true);
            m_Nori.transform.position = m_NoriStartPosition;
            m_Nori.transform.localScale = m_NoriStartScale;
            m_Nori.GetComponent<SpriteRenderer>().material = m_StartMaterial;
            m_Nori.GetComponent<SpriteRenderer>().sortingOrder = m_StartSortingOrder;
            isDown = false;
        }

        /// <summary>
        /// Returns the sheet over 0.5 seconds. Only the x and y scale are tweened back, so z keeps
        /// its current value.
        /// </summary>
        private void MoveBack()
        {
            isDown = false;
            m_NoriSpriteRenderer.sortingOrder = m_StartSortingOrder;
            m_Nori.DOMove(m_NoriStartPosition, 0.5f).SetId(RolesController.Instance.GetID());
            m_Nori.DOScaleX(m_NoriStartScale.x, 0.5f).SetId(RolesController.Instance.GetID());
            m_Nori.DOScaleY(m_NoriStartScale.y, 0.5f).SetId(RolesController.Instance.GetID());
        }
    }
}
