/*
 * An arrow button that scrolls the TopPanelScript strip by one position when pressed. The isDown
 * flag, cleared on release, limits each press to a single step.
 */
using UnityEngine;

/// <summary>
/// 
/// Управляющие кнопки панели возле дракона
/// 
/// </summary>
namespace Dragon
{
    public class ButtonScrollScript : MonoBehaviour
    {
        [SerializeField] private TopPanelScript m_TopPanel;
        /// <summary>
        /// True makes the button call Prev, so it steps back through positions; false makes it call
        /// Next.
        /// </summary>
        [SerializeField] private bool isLeft;
        private bool isDown;
        private bool isActive = true;

        private void OnMouseDown()
        {
            if (isActive && !isDown)
            {
                isDown = true;
                if (isLeft)
                {
                    m_TopPanel.Prev();
                }
                else
                {
                    m_TopPanel.Next();
                }
            }
        }

        private void OnMouseUp()
        {
            isDown = false;
        }
    }
}
