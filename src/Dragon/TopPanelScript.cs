/*
 * The scrolling strip of items beside the dragon. Start shuffles the sprites onto the
 * ElementScript slots and snaps the content parent to the first stored position. Prev and Next
 * then tween the parent between positions in m_ContentPositionsList. ViewPanel slides the panel to
 * m_MovePosition and activates the items only after the slide ends; HidePanel slides it back to
 * where Start found it. Change removes a placed item, shifts the later items left and drops the
 * last scroll position, so the scroll range shrinks along with the content.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 
/// Панель справа от дракона
/// 
/// </summary>
namespace Dragon
{
    public class TopPanelScript : MonoBehaviour
    {
        [SerializeField] private Sprite[] m_Sprites;
        [SerializeField] private ElementScript[] m_Content;
        [SerializeField] private Vector3[] m_ContentPositions;
        [SerializeField] private Transform m_MovePosition;
        private Vector3 m_StartPosition;
        private Transform m_ContentTransform;
        private float leftBorder;
        private float rightBorder = -23.4f;
        private float step = 2.6f;
        private float time = 0.5f;
        /// <summary>
        /// The current scroll position in m_ContentPositionsList; Prev and Next keep it within the
        /// list.
        /// </summary>
        private int index = 0;

        #region Start
        private void Start()
        {
            m_StartPosition = gameObject.transform.position;

            m_ContentTransform = m_Content[0].transform.parent;
            // A near-instant tween snaps the content to the first position while still carrying
            // the shared tween ID.
            m_ContentTransform.DOLocalMove(m_ContentPositions[index], 0.01f).SetId(DragonScript.Instance.GetID());
            Init();
        }

        #endregion

        #region Content
        List<ElementScript> m_ContentList;
        List<Vector3> m_ContentPositionsList;
        private void Init()
        {
            // Shuffles without repeats: with a pool of [0,1,2,3,4], a roll of 3 picks sprite 3 and
            // leaves [0,1,2,4], then another roll of 3 picks sprite 4. m_Sprites needs at least as
            // many entries as m_Content.
            List<int> freeSpriteIndexes = new List<int>();
            m_ContentList = new List<ElementScript>();
            m_ContentPositionsList = new List<Vector3>();
            for (int i = 0; i < m_Content.Length; i++)
            {
                freeSpriteIndexes.Add(i);
            }
            int id;
            for (int i = 0; i < m_Content.Length; i++)
            {
                id = Random.Range(0, freeSpriteIndexes.Count);
                // The chosen sprite index is also stored as the item's ID, linking each item to
                // its sprite.
                m_Content[i].SetSprite(m_Sprites[freeSpriteIndexes[id]], freeSpriteIndexes[id]);
                m_ContentList.Add(m_Content[i]);
                freeSpriteIndexes.RemoveAt(id);
            }

            // The positions are copied into a list so that Change can remove entries without
            // touching the serialized array.
            for (int i = 0; i < m_ContentPositions.Length; i++)
            {
                m_ContentPositionsList.Add(m_ContentPositions[i]);
            }

        }
        #endregion

        public void ViewPanel()
        {
            // Items become pressable only once the slide has finished.
            gameObject.transform.DOMove(m_MovePosition.position, time).SetId(DragonScript.Instance.GetID()).OnComplete(() =>
            {
                for (int i = 0; i < m_Content.Length; i++)
                {
                    m_Content[i].Activate();
                }
            });
        }

        public void HidePanel()
        {
            transform.DOMove(m_StartPosition, time).SetId(DragonScript.Instance.GetID());
        }

        public void Prev()
        {
            if (index > 0)
            {
                // Killing the running scroll tween lets rapid presses restart from the current
                // spot toward the new target.
                m_ContentTransform.DOKill();
                index--;
                // Clamps index to the last remaining position, because Change can shorten the
                // list.
                if(index > m_ContentPositionsList.Count - 1) { index = m_ContentPositionsList.Count - 1; }
                m_ContentTransform.DOLocalMove(m_ContentPositionsList[index], time).SetId(DragonScript.Instance.GetID());
            }
        }

        public void Next()
        {
            if (index < m_ContentPositionsList.Count - 1)
            {
                m_ContentTransform.DOKill();
                index++;
                m_ContentTransform.DOLocalMove(m_ContentPositionsList[index], time).SetId(DragonScript.Instance.GetID());
            }
        }

        public void Change(int id)
        {
            // The list is compacted only while more than 4 items remain; with 4 or fewer, the list
            // and positions stay unchanged.
            if (m_ContentList.Count > 4)
            {
                // If no item matches the id, this defaults to the last entry.
                int removedIndex = m_ContentList.Count - 1;
                for (int j = 0; j < m_ContentList.Count; j++)
                {
                    if (m_ContentList[j].GetID() == id)
                    {
                        removedIndex = j;
                        break;
                    }
                }

                // Every item after the removed one moves one slot left through
                // ElementScript.Change.
                for (int j = removedIndex + 1; j < m_ContentList.Count; j++)
                {
                    m_ContentList[j].Change();
                }

                Debug.Log(removedIndex);
                
                // With 6 items, Count - 4 is 2, so removing index 3, 4 or 5 steps back; Prev does
                // nothing when index is already 0.
                if(removedIndex > m_ContentList.Count - 4) { Prev(); }
                m_ContentList.RemoveAt(removedIndex);
                // One fewer item means one fewer scroll position, and it is always the last
                // position that goes, whichever item left.
                m_ContentPositionsList.RemoveAt(m_ContentPositionsList.Count - 1);

            }
        }
        private void ActivateContent()
        {
            for (int i = 0; i < m_Content.Length; i++)
            {
                m_Content[i].Activate();
            }
        }
    }
}
