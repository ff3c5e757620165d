using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Adds a click sound and a 10 ms vibration (while the vibration setting is on) to a Button, or to a
/// Toggle on the same object if there is no Button.
/// </summary>
public class ButtonClickSound : MonoBehaviour
{
    private string ClickSound = "TestButtonClick";
    [HideInInspector]
    public bool enabled = true;

    private void Awake()
    {
        Button button = GetComponent<Button>();
        if (button)
        {
            button.onClick.AddListener(() =>
            {
                PlayOnCLick();
            });
        }
        else
        {
            Toggle toggle = GetComponent<Toggle>();
            if (toggle)
            {
                // Fires on every value change, both on and off.
                toggle.onValueChanged.AddListener((param) =>
                {
                    PlayOnCLick();
                });
            }
        }
    }

    void PlayOnCLick()
    {
        // Muting only this flag keeps the listener attached.
        if (enabled)
        {
            AudioController.PlaySound(ClickSound);
            if (GameSettings.IsVibroEnabled())
                Vibration.Vibrate(10L);
        }
    }
}
