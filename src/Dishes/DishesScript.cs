/*
 * A numbered plate that reports a completed click to DishesController. A press is recorded only
 * while the plate is active. OnMouseUpAsButton, which Unity raises only when the release is over
 * the same collider, passes the plate's index and box object to ChekDishes. OnMouseUp clears the
 * press flag on every release.
 */
using UnityEngine;

/// <summary>
/// 
/// Номерные тарелки для уборки посуды (тазика)
/// 
/// </summary>
namespace Dishes
{
    public class DishesScript : MonoBehaviour
    {
        [SerializeField] private int index;
        [SerializeField] private SpriteRenderer m_SpriteRenderer;
        [SerializeField] private GameObject m_Box;
        private bool isActive;
        private bool isDown;

        private void OnMouseDown()
        {
            if (isActive && !isDown)
            {
                isDown = true;
            }
        }

        private void OnMouseUpAsButton()
        {
            if (isActive && isDown)
            {
                DishesController.Instance.ChekDishes(index, m_Box);
            }
        }

        private void OnMouseUp()
        {
            isDown = false;
        }

        /// <summary>
        /// Resets isDown so that only a press made after activation can reach ChekDishes.
        /// </summary>
        public void Activate()
        {
            isActive = true;
            isDown = false;
        }

        public void Disable()
        {
            isActive = false;
        }

        public int GetIndex()
        {
            return index;
        }

        public Sprite GetSpriteDishes()
        {
            return m_SpriteRenderer.sprite;
        }
    }
}
