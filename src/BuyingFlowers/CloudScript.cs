/*
 * Shows one request cloud. Init shows it and puts the wanted flower sprite in every slot, Hide
 * empties one slot, and Shadow hides the whole cloud.
 */
using UnityEngine;
using Spine.Unity;
using DG.Tweening;

namespace BuyingFlowers {
    public class CloudScript : MonoBehaviour
    {
        [SerializeField]
        private SpriteRenderer[] m_Flowers;
        public void Init(Sprite sprite)
        {
            gameObject.SetActive(true);
            for (int i = 0; i < m_Flowers.Length; i++)
            {
                m_Flowers[i].sprite = sprite;
            }
        }

        public void Hide(int index)
        {
            // A negative index clears nothing.
            if (index >= 0)
            {
                m_Flowers[index].sprite = null;
            }
        }

        public void Shadow()
        {
            gameObject.SetActive(false);
        }
    }
}
