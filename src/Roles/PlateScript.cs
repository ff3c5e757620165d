/*
 * Activate activates every roll part and refills a pool of position indexes. Each GetPosition call
 * then hands out a random unused move position and removes it from the pool.
 */
namespace Roles
{
    using System.Collections.Generic;
    using UnityEngine;

    public class PlateScript : MonoBehaviour
    {
        [SerializeField]
        Transform[] m_MovePositions;
        [SerializeField]
        RollPartScript[] m_RollParts;

        List<int> indexes;

        bool isActive;
        bool isDown;

        void Start()
        {
        }

        public void Activate()
        {
            isActive = true;
            for (int i = 0; i < m_RollParts.Length; i++)
            {
                m_RollParts[i].Activate();
            }

            indexes = new List<int>();
            for (int i = 0; i < m_MovePositions.Length; i++)
            {
                indexes.Add(i);
            }
        }

        public Vector3 GetPosition()
        {
            // Draws without replacement: with three positions, three calls return each one once in
            // random order. Activate must have run first, since indexes starts null.
            int rand = Random.Range(0, indexes.Count);
            Vector3 pos = m_MovePositions[indexes[rand]].position;
            indexes.RemoveAt(rand);

            return pos;
        }
    }
}
