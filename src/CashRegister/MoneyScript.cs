/*
 * Banknote the player offers. In GameMode it is dragged onto the collider area; otherwise a click
 * is enough. It is accepted only when its value exceeds the price, then tweens to the collider's
 * centre and raises OnCash. Static isActive is shared by all banknotes and goes false on
 * acceptance, blocking any further one.
 */
using DG.Tweening;
using System;
using UnityEngine;

namespace CashRegister
{
    public class MoneyScript : MonoBehaviour
    {
        /// <summary>
        /// CashScript subscribes to this to start the hand animation.
        /// </summary>
        public static Action<MoneyScript> OnCash = null;

        private bool isDown;
        private Vector3 m_StartPosition;
        [SerializeField] BoxCollider2D m_Collider;
        [SerializeField] int m_Cash;
        public static bool isActive;

        private void Start()
        {
            m_StartPosition = transform.position;
            // The first banknote to run Start sees isActive false and plays the intro clip; later
            // ones find it already true.
            if (!isActive)
            {
                if (DataScript.Instance.GameMode)
                    AudioController.PlaySound("csh-7", AudioController.StreamGroup.FX);
                else
                    AudioController.PlaySound("csh-6", AudioController.StreamGroup.FX);
            }
            isActive = true;
        }

        private void OnMouseDown()
        {
            if (isActive && !isDown)
            {
                if (DataScript.Instance.GameMode)
                {
                    // In GameMode a press only starts a drag; OnMouseDrag and OnMouseUp finish it.
                    isDown = true;
                    AudioController.PlaySound("BillCount_2", AudioController.StreamGroup.FX);
                }
                else
                {
                    AudioController.PlaySound("BillCount_2", AudioController.StreamGroup.FX);
                    if (m_Cash > CashRegisterController.Instance.GetPrice())
                    {
                        isActive = false;
                        isDown = false;
                        transform.DOMove(m_Collider.transform.position, 0.3f).SetId(CashRegisterController.Instance.GetID()).OnComplete(() =>
                        {
                            OnCash?.Invoke(this);
                        });
                    }
                    else
                    {
                        // Stopping first makes the rejection clip restart instead of overlapping
                        // itself.
                        AudioController.StopSound("csh-8");
                        AudioController.PlaySound("csh-8", AudioController.StreamGroup.FX);
                        isDown = false;
                    }
                }
            }
        }

        private void OnMouseDrag()
        {
            if (isDown && DataScript.Instance.GameMode)
            {
                Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                // ScreenToWorldPoint returns a point at the camera's depth, so z is flattened to
                // the play plane.
                pos.z = 0.0f;
                transform.position = pos;
            }
        }

        private void OnMouseUp()
        {
            if (isDown && DataScript.Instance.GameMode)
            {
                // Acceptance checks only x and y, strictly inside the collider bounds, and
                // requires a value above the price.
                if (transform.position.x < m_Collider.bounds.max.x &&
                    transform.position.x > m_Collider.bounds.min.x &&
                    transform.position.y < m_Collider.bounds.max.y &&
                    transform.position.y > m_Collider.bounds.min.y &&
                    m_Cash > CashRegisterController.Instance.GetPrice())
                {
                    isActive = false;
                    isDown = false;
                    transform.DOMove(m_Collider.transform.position, 0.3f).SetId(CashRegisterController.Instance.GetID()).OnComplete(() =>
                    {
                        OnCash?.Invoke(this);
                    });
                }
                else
                {
                    AudioController.StopSound("csh-8");
                    AudioController.PlaySound("csh-8", AudioController.StreamGroup.FX);
                    transform.DOMove(m_StartPosition, 0.3f).SetId(CashRegisterController.Instance.GetID()).OnComplete(() =>
                    {
                        // isDown stays set until the return tween ends, so the note can't be
                        // grabbed mid-flight.
                        isDown = false;
                    });
                }
            }
        }

        public int GetCash()
        {
            return m_Cash;
        }
    }
}
