/*
 * Moves this object to m_MovePosition over 1 s when it is pressed after activation, and disables
 * its collider on arrival. The collider is off after Start and Init and is turned on only by
 * Activate, so presses register only between Activate and the move. Both GameMode branches of
 * OnMouseDown do the same thing.
 */
using DG.Tweening;
using UnityEngine;

namespace Roles
{
    public class TurnOffBambuk : MonoBehaviour
    {
        [SerializeField] private Transform m_MovePosition;
        [SerializeField] private BoxCollider2D m_Collider;

        private bool isActive;
        private bool isDown;

        void Start()
        {
            m_Collider.enabled = false;
        }

        private void OnMouseDown()
        {
            if (!DataScript.Instance.GameMode)
            {
                if (isActive && !isDown)
                {
                    // Setting both flags before the move means the press takes effect only once.
                    isDown = true;
                    isActive = false;
                    Action();
                }
            }
            else
            {
                if (isActive && !isDown)
                {
                    isDown = true;
                    isActive = false;
                    Action();
                }
            }
        }

        private void Action()
        {
            gameObject.transform.DOMove(m_MovePosition.position, 1f).SetEase(Ease.Linear).OnComplete(() =>
            {
                // Turning the collider off on arrival stops further mouse events on this object.
                m_Collider.enabled = false;
            }).SetId(RolesController.Instance.GetID());
        }

        private void OnMouseDrag()
        {
            if (DataScript.Instance.GameMode)
            {
                if (isActive)
                {

                }
            }
        }

        public void Activate()
        {
            m_Collider.enabled = true;
            isActive = true;
        }

        public void Init()
        {
            m_Collider.enabled = false;
            isActive = false;
        }
    }
}
