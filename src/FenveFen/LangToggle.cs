/*
 * A toggle that switches the game to its language when turned on; turning it off does nothing. It
 * deactivates itself if Languages.languages lacks its language. Start turns on the current
 * language's toggle before setting initialized, so that change does not call SetLanguage.
 */
using UnityEngine;

namespace FenveFen
{
    public class LangToggle : ToggleButton
    {
        public Languages.Language lang;

        bool initialized = false;

        protected override void OnValueChanged(bool param)
        {
            if (initialized && param)
            {
                SetLanguage();
            }
        }

        protected override void Awake()
        {
            if (!Languages.languages.ContainsKey(lang))
            {
                gameObject.SetActive(false);
                return;
            }
            base.Awake();
        }

        void SetLanguage()
        {
            Languages.SetLanguage(lang);
        }

        void Start()
        {
            if (Languages.GetLanguage() == lang)
            {
                SetToggle(true);
            }
            initialized = true;
        }
    }

}
