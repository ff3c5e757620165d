/*
 * Shows the picture pieces of one ikebana arrangement. Each PazlPart pairs a white and a coloured
 * sprite with the transform whose SpriteRenderer shows them. Init resets every piece to white, and
 * ViewColorSprite switches one piece to its colour.
 */
using UnityEngine;

namespace MakeIkebana
{
    [System.Serializable]
    public class PazlPart
    {
        public Sprite white;
        public Sprite color;
        public Transform position;
        public SpriteRenderer m_SpriteRenderer;
    }
    public class IkebanaScript : MonoBehaviour
    {
        public PazlPart[] m_Parts;
        void Start()
        {
            for (int i = 0; i < m_Parts.Length; i++)
            {
                m_Parts[i].m_SpriteRenderer = m_Parts[i].position.GetComponent<SpriteRenderer>();
            }
        }
        public void Init()
        {
            gameObject.SetActive(true);
            // Unity's Start runs only after the object becomes active, so on the first Init the
            // renderers may still be unset. Calling Start fills them in.
            if (m_Parts[0].m_SpriteRenderer == null)
            {
                Start();
            }
            for (int i = 0; i < m_Parts.Length; i++)
            {
                m_Parts[i].m_SpriteRenderer.sprite = m_Parts[i].white;
            }
        }
        public void ViewColorSprite(int index)
        {
            m_Parts[index].m_SpriteRenderer.sprite = m_Parts[index].color;
            // The sorting order rises by one on each call; for example, 3 becomes 4. Calling again
            // for the same index keeps raising it.
            m_Parts[index].m_SpriteRenderer.sortingOrder = m_Parts[index].m_SpriteRenderer.sortingOrder + 1;
        }
    }
}
