/*
 * Change piece spawned by CashScript. Init sets its sprite and purse target, Activate makes it
 * clickable after it lands, and a click tweens it to the target and raises OnMoneyInPurse, which
 * CashScript counts.
 */
using DG.Tweening;
using System;
using UnityEngine;

namespace CashRegister
{
    public class OddMoneyScript : MonoBehaviour
    {
        public static Action OnMoneyInPurse;

        private SpriteRenderer m_SpriteRenderer;
        private bool isActive;
        private Vector3 target;

        private void Start()
        {
            isActive = false;
            m_SpriteRenderer = gameObject.GetComponent<SpriteRenderer>();
        }

        private void OnMouseDown()
        {
            if (isActive)
            {
                isActive = false;
                AudioController.PlaySound("BillCount_2", AudioController.StreamGroup.FX);
                Move();
            }
        }

        public void Init(Sprite sprite, Vector3 position)
        {
            // Init runs right after Instantiate, before Unity's own Start, so it calls Start to
            // fetch the renderer; the later Start only resets isActive, which is still false.
            if (m_SpriteRenderer == null)
                Start();
            m_SpriteRenderer.sprite = sprite;
            target = position;
        }

        public void Activate()
        {
            isActive = true;
        }

        private void Move()
        {
            gameObject.transform.DOMove(target, 0.5f).SetId(CashRegisterController.Instance.GetID()).OnComplete(() =>
            {
                OnMoneyInPurse?.Invoke();
            });
        }
    }
}
