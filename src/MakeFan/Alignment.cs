using UnityEngine;

namespace MakeFan
{
    /// <summary>
    /// Keeps an object at the same place across the screen whatever the aspect ratio: its x is a
    /// share of the camera's half-width (-1 the left edge, 0 the centre, 1 the right edge); y and z
    /// stay as they are.
    /// </summary>
    public class Alignment : MonoBehaviour
    {
        [SerializeField]
        float m_ScreenX;

        void Awake()
        {
            SetAlignment();
        }

        public void SetAlignment()
        {
            Camera camera = Camera.main;
            Vector3 position = transform.position;
            position.x = camera.transform.position.x + m_ScreenX * camera.orthographicSize * camera.aspect;
            transform.position = position;
        }
    }
}
