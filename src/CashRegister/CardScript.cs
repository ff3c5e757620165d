/*
 * A draggable card that loops a slight pulse on its target slot; when released within 0.7 units of
 * that slot, both are hidden and OnCard fires, otherwise the card tweens back to where it started.
 * Each tween is tagged with an ID from CashRegisterController.Instance.GetID().
 */
using System;
using CashRegister;
using DG.Tweening;
using UnityEngine;

namespace CashRegister
{
public class CardScript : MonoBehaviour
{
    public static Action OnCard; 
    [SerializeField] private Transform m_CardPosition;
    private bool isDown;
    private float m_StartScale;
    private Vector3 m_StartPosition;
    
    private void Start()
    {
        // Only the x scale is stored, and DOScale with a float applies it uniformly.
        m_StartScale = m_CardPosition.transform.localScale.x;
        m_StartPosition = transform.position;
        StartAnimation();
    }
    
    private void StartAnimation()
    {
    // This grows to 1.05x over 0.3s, shrinks back over 0.3s, then calls itself again (1 → 1.05 →
    // 1, repeating).
    m_CardPosition.DOScale(m_StartScale *1.05f , 0.3f).SetId(CashRegisterController.Instance.GetID()).OnComplete(() =>
    m_CardPosition.DOScale(m_StartScale, 0.3f).SetId(CashRegisterController.Instance.GetID()).OnComplete(() => StartAnimation()));
    }

    private void OnMouseDown()
    {
        if(!isDown) isDown = true;
    }

    private void OnMouseDrag()
    {
        if (isDown)
        {	Vector3 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		    // Zeroing z keeps the dragged card on the z = 0 plane.
		    mousePosition.z = 0;
		    transform.position = mousePosition;
        }
    }
    
    private void OnMouseUp()
    {
        // Vector2 distance ignores z, so only screen-plane closeness counts.
        if (Vector2.Distance(transform.position, m_CardPosition.position) < 0.7f)
        {
            gameObject.SetActive(false);
            m_CardPosition.gameObject.SetActive(false);
            OnCard?.Invoke();
        }
        else transform.DOMove(m_StartPosition, 0.3f).SetId(CashRegisterController.Instance.GetID()).OnComplete(() => isDown = false);
    }
}
}
