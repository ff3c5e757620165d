/*
 * Makes a flower draggable for the ikebana puzzle. While dragged, it follows the pointer, and
 * MakeIkebanaController.ChekItem, given this flower's ID, decides whether it has been placed. A
 * rejected drop tweens the flower back to where it started.
 */
using DG.Tweening;
using UnityEngine;

namespace MakeIkebana
{
    public class FlowerScript : MonoBehaviour
    {
        private SpriteRenderer m_SpriteRenderer;
        /// <summary>
        /// Starts false, so the flower cannot be picked up until Activate is called.
        /// </summary>
        private bool isActive;
        private bool isDown;
        public int ID;
        private Vector2 m_StartPosition;
        private Vector2 m_StartScale;
        private Vector3 pos;
        private void Start()
        {
            m_StartPosition = gameObject.transform.position;
            m_StartScale = gameObject.transform.localScale;
        }
        void OnMouseDown()
        {
            if (isActive && !isDown)
            {
                isDown = true;
            }
        }
        void OnMouseDrag()
        {
            if (isDown)
            {
                pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                pos.z = transform.position.z;
                // The flower sits half a unit left of and above the pointer instead of centred on
                // it.
                pos.x -= .5f;
                pos.y += .5f;
                gameObject.transform.position = pos;
                // Outside GameMode the placement is checked on every drag frame. An accepted
                // flower stops following the pointer and stays locked.
                if (!DataScript.Instance.GameMode)
                {
                    if (MakeIkebanaController.Instance.ChekItem(ID, this))
                    {
                        isDown = false;
                        isActive = false;
                    }
                }
            }
        }
        void OnMouseUp()
        {
            if (isDown)
            {
                isDown = false;
                // On release the placement is checked once more. If it is rejected, the flower
                // returns to its start position.
                if (!MakeIkebanaController.Instance.ChekItem(ID, this))
                {
                    MoveBack();
                }
            }
        }
        public void MoveBack()
        {
            isActive = false;
            // Input stays locked for the 0.5 s return tween and is unlocked only when the tween
            // completes.
            gameObject.transform.DOMove(m_StartPosition, .5f).OnComplete(() =>
            {
                isActive = true;
            }).SetId(MakeIkebanaController.Instance.GetID());
        }
        public void Activate()
        {
            isActive = true;
        }
        void EnableDrag()
        {
            isActive = true;
        }
    }
}
