/*
 * Terminal keypad key. It stays inert until CardScript.OnCard fires; after that each click
 * broadcasts m_Key through OnSendKey, which TerminalScript handles, and plays a
 * squash-and-stretch.
 */
using DG.Tweening;
using System;
using UnityEngine;

namespace CashRegister
{

    public class TerminalButtonScript : MonoBehaviour
    {
        public static Action<int> OnSendKey;

        /// <summary>
        /// Static, so when not in GameMode the csh-3 clip plays once per card insertion rather than
        /// once per key.
        /// </summary>
        public static bool isPlay;

        [SerializeField] int m_Key;
        private bool isActive;
        private float m_StartScaleX;
        private float m_StartScaleY;

        private void Start()
        {
            isPlay = false;
            m_StartScaleX = transform.localScale.x;
            m_StartScaleY = transform.localScale.y;
        }

        private void OnEnable()
        {
            // Every enable disarms the key until the next card event.
            isActive = false;
            CardScript.OnCard += ActivateButton;
        }

        private void OnDisable()
        {
            CardScript.OnCard -= ActivateButton;
        }

        private void ActivateButton()
        {
            if (!DataScript.Instance.GameMode && !isPlay)
            {
                isPlay = true;
                AudioController.PlaySound("csh-3", AudioController.StreamGroup.FX);
            }
            isActive = true;
        }

        private void OnMouseDown()
        {
            if (isActive)
            {
                OnSendKey?.Invoke(m_Key);
                // Squash to 1.6× width and 0.6× height over 0.05 s; the restore is chained to the
                // Y tween's completion.
                transform.DOScaleX(m_StartScaleX * 1.6f, 0.05f).SetId(CashRegisterController.Instance.GetID());
                transform.DOScaleY(m_StartScaleY * 0.6f, 0.05f).SetId(CashRegisterController.Instance.GetID()).OnComplete(() =>
                {
                    transform.DOScaleX(m_StartScaleX, 0.05f).SetId(CashRegisterController.Instance.GetID());
                    transform.DOScaleY(m_StartScaleY, 0.05f).SetId(CashRegisterController.Instance.GetID());
                });
            }
        }
    }
}
