using UnityEngine;

namespace Map
{
    /// <summary>
    /// A location of a map area: shown with its level buttons (LoadLevel) when the area opens,
    /// hidden again when the area is hidden.
    /// </summary>
    public class LocationScript : MonoBehaviour
    {
        public void View()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
