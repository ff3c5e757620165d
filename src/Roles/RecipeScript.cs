/*
 * When pressed after Activate, and only when DataScript.Instance.GameMode is false, moves the
 * recipe to m_MovePosition with a one-second linear tween.
 */
namespace Roles
{
    using DG.Tweening;
    using UnityEngine;

    public class RecipeScript : MonoBehaviour
    {
        [SerializeField]
        Transform m_MovePosition;
        bool isActive;
        bool isDown;

        void OnMouseDown()
        {
            if (!DataScript.Instance.GameMode && isActive && !isDown)
            {
                // Both flags are set so the move runs at most once; nothing here resets them.
                isDown = true;
                isActive = false;
                Action();
            }
        }

        void Action()
        {
            gameObject.transform.DOMove(m_MovePosition.position, 1f).SetId(RolesController.Instance.GetID()).SetEase(Ease.Linear).OnComplete(() =>
            {
            });
        }

        void OnMouseDrag()
        {
            if (DataScript.Instance.GameMode && isActive)
            {
            }
        }

        public void Activate()
        {
            isActive = true;
        }
    }
}
