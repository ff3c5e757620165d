/*
 * A table that, once activated, reports one click to JapaneseTableController.Instance.Table with
 * its isGoodTable flag and hides its outline; StartOutline fades the outline in over 0.5 s.
 */
using DG.Tweening;
using UnityEngine;


namespace JapaneseTable
{
    public class TableScript : MonoBehaviour
    {
        [SerializeField] private Effects.BackLighting m_Outline;

        public bool isGoodTable; // хорошее ли блюдо

        private bool isDown = false;
        private bool isActive;

        private void OnMouseDown()
        {
            if (isActive && !isDown)
            {
                // Set before reporting so any later click on this table is ignored, since nothing
                // in this class clears it.
                isDown = true;
                if (m_Outline != null) m_Outline.gameObject.SetActive(false);
                JapaneseTableController.Instance.Table(isGoodTable);
            }
        }

        public void Activate()
        {
            isActive = true;
        }

        public void StartOutline()
        {
            if (m_Outline != null) m_Outline.DoSpriteColor(true, 0.5f);
        }
    }
}
