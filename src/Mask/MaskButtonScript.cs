/*
 * Acts as a mask choice button for MasksController. While activated, a press reports its ID
 * through SetMask and plays a quick squash tween that returns to the scale recorded in Awake. The
 * controller switches buttons on and off with Activate and Deactivate, so presses only count
 * between one character's transition and the next.
 */
using DG.Tweening;
using UnityEngine;

namespace Mask
{
    public class MaskButtonScript : MonoBehaviour
    {
        #region Public variables
        public int ID;
        #endregion

        #region Private variables
        SpriteRenderer m_SpriteRenderer;
        bool isActive;
        bool isDown;
        float multiplier = 2.25f;
        Vector3 startLocalPosition;
        Vector3 m_StartLocalScale;
        Vector3 position;
        #endregion

        #region Methods
        /// <summary>
        /// The start scale is captured before any tween runs, so the squash always settles back to
        /// the original scale, even if a tween is still in progress.
        /// </summary>
        void Awake()
        {
            if (m_SpriteRenderer == null)
            {
                m_SpriteRenderer = gameObject.GetComponent<SpriteRenderer>();
            }
            startLocalPosition = gameObject.transform.localPosition;
            m_StartLocalScale = gameObject.transform.localScale;
        }

        private void OnMouseDown()
        {
            if (isActive)
            {
                isDown = true;
                // SetMask deactivates every button synchronously within this press, so no second
                // choice is accepted until the controller calls Activate again.
                MasksController.Instance.SetMask(ID);

                // With a start scale of (1, 1), the button goes to (1.2, 0.6) over 0.05 s and then
                // back to (1, 1) over another 0.05 s. Every tween is tagged with the controller's
                // GetID value.
                transform.DOScaleX(m_StartLocalScale.x * 1.2f, 0.05f)
                    .SetId(MasksController.Instance.GetID());

                transform.DOScaleY(m_StartLocalScale.y * 0.6f, 0.05f)
                    .SetId(MasksController.Instance.GetID())
                    .OnComplete(() =>
                    {
                        transform.DOScaleX(m_StartLocalScale.x, 0.05f)
                            .SetId(MasksController.Instance.GetID());
                        transform.DOScaleY(m_StartLocalScale.y, 0.05f)
                            .SetId(MasksController.Instance.GetID());
                    });
            }
        }

        void OnMouseUp()
        {
            isDown = false;
        }

        public void Activate()
        {
            isActive = true;
        }

        public void Deactivate()
        {
            isActive = false;
        }

        void ResetScale()
        {
            transform.DOScaleX(m_StartLocalScale.x, 0.05f)
                .SetId(MasksController.Instance.GetID());
            transform.DOScaleY(m_StartLocalScale.y, 0.05f)
                .SetId(MasksController.Instance.GetID());
        }
        #endregion
    }
}
