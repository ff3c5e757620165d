using UnityEngine;
using UnityEngine.UI;

namespace FenveFen
{
    /// <summary>
    /// A component over the UI Toggle on its object: the toggle's value changes reach
    /// OnValueChanged, and SetToggle sets its value.
    /// </summary>
    [RequireComponent(typeof(Toggle))]
    public class ToggleButton : MonoBehaviour
    {
        protected Toggle m_Toggle;

        protected virtual void Awake()
        {
            m_Toggle = GetComponent<Toggle>();
            m_Toggle.onValueChanged.AddListener(OnValueChanged);
        }

        protected virtual void OnValueChanged(bool param)
        {
        }

        public void SetToggle(bool value)
        {
            m_Toggle.isOn = value;
        }
    }
}
