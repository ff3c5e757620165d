/*
 * A tappable flower stand. Awake takes its ID from the end of the sprite name and collects
 * children named "1" to "5" as the flowers it can hand out. Taps count only while the controller
 * has activated the stand; a press and release on it passes the next unused child to
 * ChoiceFlowers.
 */
using UnityEngine;
using Spine.Unity;
using DG.Tweening;

namespace BuyingFlowers
{
    public class FlowerScript : MonoBehaviour
    {
        [SerializeField]
        private GameObject[] m_Flowers;
        public int ID;
        private bool isDown = false, isActive = false;
        SpriteRenderer m_SpriteRenderer;
        int index;
        void Awake()
        {
            m_SpriteRenderer = gameObject.GetComponent<SpriteRenderer>();
            string spriteName = m_SpriteRenderer.sprite.name;
            // The last two characters are taken and underscores are trimmed, so a name ending "_7"
            // gives 7 and one ending "12" gives 12; any other leftover character makes Convert
            // throw.
            ID = System.Convert.ToInt32(spriteName.Substring(spriteName.Length - 2).Trim(new char[] { '_' }));
            // The array always has five entries, whatever the number of children.
            m_Flowers = new GameObject[5];
            for (int i = 1; i <= m_Flowers.Length; i++)
            {
                Transform child = gameObject.transform.Find((i).ToString());
                if (child == null)
                {
                    // Search stops at the first missing number, and the rest of the entries stay
                    // null.
                    break;
                }
                else
                {
                    m_Flowers[i - 1] = child.gameObject;
                }
            }
        }

        public void Init(Sprite sprite)
        {
            m_SpriteRenderer.sprite = sprite;
        }

        public void Activate()
        {
            isActive = true;
        }

        public void Disable()
        {
            isActive = false;
        }

        void OnMouseDown()
        {
            if (isActive)
            {
                if (isDown == false)
                {
                    isDown = true;
                }
            }
        }

        void OnMouseUp()
        {
            isDown = false;
        }

        void OnMouseUpAsButton()
        {
            if (isActive)
            {
                if (isDown)
                {
                    if (index < m_Flowers.Length)
                    {
                        // index moves to the next child on every accepted tap, whether or not
                        // ChoiceFlowers takes the ID.
                        BuyingFlowersController.Instance.ChoiceFlowers(ID, m_Flowers[index++]);
                    }
                }
            }
        }
    }
}
