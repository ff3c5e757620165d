/*
 * Moves its object to m_MovePosition in one linear second on the first click outside game mode
 * after Activate; the tween is tagged with the controller's GetID value.
 */
using UnityEngine;
using DG.Tweening;

namespace Roles
{
    public class RiceScript : MonoBehaviour
    {
        [SerializeField] private Transform m_MovePosition;

        private bool isActive;
        private bool isDown;

        void OnMouseDown()
        {
            // isDown is set here and nothing in this class clears it, so only the first qualifying
            // click starts the move.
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
        }

        private void Action()
        {
            this.gameObject.transform.DOMove(m_MovePosition.position, 1f).SetId(RolesController.Instance.GetID()).SetEase(Ease.Linear).OnComplete(() => { });
        }

        void OnMouseDrag()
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
            isActive = true;
        }

        public void Init()
        {

        }
    }
}
