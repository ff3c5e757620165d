/*
 * Makes a roll piece clickable. After Activate, a click hides its front, raises its draw order and
 * moves the roll to the controller's plate position in one second. A static count shared by all
 * pieces records each arrival and calls the controller's Dialog once it reaches 8.
 */
using UnityEngine;
using DG.Tweening;
using FenveFen;

namespace Roles
{
    public class RollPartScript : MonoBehaviour
    {
        [SerializeField] private SpriteRenderer m_Roll;
        [SerializeField] private SpriteRenderer m_Front;
        private BoxCollider2D m_Collider;

        private bool isActive;
        private bool isDown;

        /// <summary>
        /// Shared by every instance; IncrementOrder on any piece resets it to 0.
        /// </summary>
        public static int count = 0;

        private int m_RollOrder;
        private int m_FrontOrder;

        void Start()
        {
            // Falls back to the children named roll and front when the fields are not set in the
            // inspector.
            if (m_Roll == null) m_Roll = gameObject.transform.Find("roll").GetComponent<SpriteRenderer>();
            if (m_Front == null) m_Front = gameObject.transform.Find("front").GetComponent<SpriteRenderer>();
            if (m_Collider == null) m_Collider = this.gameObject.GetComponent<BoxCollider2D>();

            m_RollOrder = m_Roll.sortingOrder;
            m_FrontOrder = m_Front.sortingOrder;
        }

        public void DecreaseOrder()
        {
            // Subtracts from the current value, so calls stack: two calls take order 5 to -35.
            // IncrementOrder restores the values saved in Start.
            m_Roll.sortingOrder -= 20;
            m_Front.sortingOrder -= 20;
        }

        public void IncrementOrder()
        {
            m_Roll.sortingOrder = m_RollOrder;
            m_Front.sortingOrder = m_FrontOrder;

            m_Collider.enabled = true;
            m_Front.gameObject.SetActive(true);
            count = 0;
        }

        public void Activate()
        {
            isActive = true;
        }

        void OnMouseDown()
        {
            // Both branches behave the same; isActive is cleared, so a piece moves only once per
            // Activate.
            if (!DataScript.Instance.GameMode)
            {
                if (isActive)
                {
                    if (!isDown)
                    {
                        isDown = true;
                        isActive = false;
                        Action();
                    }
                }
            }
            else
            {
                if (isActive)
                {
                    if (!isDown)
                    {
                        isDown = true;
                        isActive = false;
                        Action();
                    }
                }
            }
        }

        void OnMouseUp()
        {
            isDown = false;
        }

        private void Action()
        {
            m_Collider.enabled = false;
            m_Front.gameObject.SetActive(false);

            m_Roll.material = m_Front.material;
            // Raised by 10 during the move; IncrementOrder puts back the order saved in Start.
            m_Roll.sortingOrder += 10;
            AudioController.PlaySound("fx-1", AudioController.StreamGroup.FX, 1.0f);
            m_Roll.transform.DOMove(RolesController.Instance.GetRollPosition(), 1f).SetId(RolesController.Instance.GetID()).SetEase(Ease.Linear).OnComplete(() =>
            {
                count++;
                // count grows on each finished move, so the eighth arrival calls Dialog, and any
                // further arrival before a reset calls it again.
                if (count >= 8)
                {
                    RolesController.Instance.Dialog();
                }
            });
        }
    }
}
