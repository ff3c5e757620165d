using Tutorial;
using UnityEngine;

namespace CashRegister
{
    /// <summary>
    /// A goods item at the till: shown for its product type, tappable when its turn comes, then
    /// carried along the belt by the controller. Init puts it back as it was at the start.
    /// </summary>
    public class ProductScript : MonoBehaviour
    {
        public int m_Price;

        private bool isActive;
        private Vector3 m_StartPosition;
        private Quaternion m_StartRotation;
        private Vector3 m_StartScale;
        private SpriteRenderer[] m_Renderers;
        private int[] m_StartOrders;

        /// <summary>
        /// The start pose is saved on first activation, which View may be the one to cause.
        /// </summary>
        private void Awake()
        {
            m_StartPosition = transform.localPosition;
            m_StartRotation = transform.localRotation;
            m_StartScale = transform.localScale;
            m_Renderers = GetComponentsInChildren<SpriteRenderer>(true);
            m_StartOrders = new int[m_Renderers.Length];
            for (int i = 0; i < m_Renderers.Length; i++)
                m_StartOrders[i] = m_Renderers[i].sortingOrder;
        }

        public void View()
        {
            gameObject.SetActive(true);
        }

        public void Activate()
        {
            isActive = true;
        }

        /// <summary>
        /// One tap only: the item is locked again until the next Activate, and the tap hint goes.
        /// </summary>
        private void OnMouseDown()
        {
            if (isActive)
            {
                isActive = false;
                TutorialManager.Instance.Stop();
                CashRegisterController.Instance.Move(this);
            }
        }

        public void SetOrder(int order)
        {
            for (int i = 0; i < m_Renderers.Length; i++)
                m_Renderers[i].sortingOrder = order;
        }

        public void Init()
        {
            isActive = false;
            transform.localPosition = m_StartPosition;
            transform.localRotation = m_StartRotation;
            transform.localScale = m_StartScale;
            for (int i = 0; i < m_Renderers.Length; i++)
                m_Renderers[i].sortingOrder = m_StartOrders[i];
        }
    }
}
