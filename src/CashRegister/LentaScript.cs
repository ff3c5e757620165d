/*
 * Scrolls the belt's texture while playing. Play and Stop flip a flag, and each frame with it set
 * adds m_Speed times the frame time to the material's horizontal offset.
 */
using UnityEngine;

namespace CashRegister
{
    /// <summary>
    /// The conveyor belt: while it runs, its texture scrolls towards the cashier.
    /// </summary>
    public class LentaScript : MonoBehaviour
    {
        [SerializeField] private float m_Speed = 1f;

        private Material m_Material;
        private bool isPlay;

        private void Start()
        {
            // Renderer.material gives this object its own material instance, so the scroll changes
            // no other object.
            m_Material = GetComponent<Renderer>().material;
        }

        private void Update()
        {
            if (isPlay)
            {
                Vector2 offset = m_Material.mainTextureOffset;
                offset.x += m_Speed * Time.deltaTime;
                m_Material.mainTextureOffset = offset;
            }
        }

        public void Play()
        {
            isPlay = true;
        }

        public void Stop()
        {
            isPlay = false;
        }
    }
}
