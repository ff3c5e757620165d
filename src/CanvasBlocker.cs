/*
 * Publishes its own visibility and clicks as static events: enabling raises OnCanvasLocked(true),
 * disabling raises OnCanvasLocked(false), and a pointer click on this object raises OnClick, which
 * DialoguePanel uses to close itself.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Spine;

public class CanvasBlocker : MonoBehaviour, IPointerClickHandler
{
    public delegate void Callback(bool locked);
    public static event Callback OnCanvasLocked;

    public delegate void ActionCallback();
    public static event ActionCallback OnClick;

    void OnEnable()
    {
        if (OnCanvasLocked != null)
        {
            OnCanvasLocked(true);
        }
    }

    void OnDisable()
    {
        if (OnCanvasLocked != null)
        {
            OnCanvasLocked(false);
        }
    }

    void Action()
    {
        if (OnClick != null)
        {
            OnClick();
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        Action();
    }
}
