/*
 * Binds a toggle to the music, sound or vibration setting, where the toggle being on means the
 * setting is off. Each enable copies the stored setting into the toggle, and changes the user
 * makes write the inverse back to GameSettings.
 */
namespace FenveFen
{
    public class AudioToggle : ToggleButton
    {
        public Toggles ToggleType;
        private bool active;
        protected override void Awake()
        {
            base.Awake();
            // A Music toggle deactivates its own object as soon as it wakes, so it stays hidden
            // unless something activates it again.
            if (ToggleType == Toggles.Music)
            {
                gameObject.SetActive(false);
            }
        }
        // Use this for initialization
        void OnEnable()
        {
            SetValues();
        }

        private void SetValues()
        {
            // active is false while the stored value is pushed into the toggle, so a value change
            // raised by that push is not written back to the settings.
            active = false;
            bool value = false;
            switch (ToggleType)
            {
                case Toggles.Music:
                    value = !GameSettings.IsMusicEnabled();
                    break;
                case Toggles.Sounds:
                    value = !GameSettings.IsSoundsEnabled();
                    break;
                case Toggles.Vibro:
                    value = !GameSettings.IsVibroEnabled();
                    break;
                default:
                    break;
            }
            SetToggle(value);
            active = true;
        }

        protected override void OnValueChanged(bool param)
        {
            if (active)
            {
                switch (ToggleType)
                {
                    case Toggles.Music:
                        GameSettings.EnableMusic(!param);
                        break;
                    case Toggles.Sounds:
                        GameSettings.EnableSounds(!param);
                        break;
                    case Toggles.Vibro:
                        GameSettings.EnableVibro(!param);
                        break;
                    default:
                        break;
                }
            }
        }
        public enum Toggles
        {
            Music,
            Sounds,
            Vibro
        }
    }
}
