using FenveFen;
using UnityEngine;

namespace RateMePlugin
{
    /// <summary>
    /// Kept across scenes; asks the player to rate the game in its dialogue.
    /// </summary>
    public class RateMeModule : DialoguePanel
    {
        public static RateMeModule Instance;

        private const string RATED_KEY = "RateMeRated";

        [SerializeField] private GameObject m_Message;
        [SerializeField] private GameObject m_CustomMessage;

        void Awake()
        {
            Instance = this;
            DontDestroyOnLoad(this);
        }

        /// <summary>
        /// Opens the dialogue with the default or the custom message and says whether it did. With
        /// just_check it opens only while the player has not rated yet.
        /// </summary>
        public bool ShowDialogue(bool just_check, bool custom_message)
        {
            if (just_check && PlayerPrefs.GetInt(RATED_KEY, 0) == 1)
                return false;

            Debug.Log("RateMe: rating asked with the " + (custom_message ? "custom" : "default") + " message");
            m_Message.SetActive(!custom_message);
            m_CustomMessage.SetActive(custom_message);
            ShowPannel(true);
            return true;
        }

        /// <summary>
        /// The dialogue's rate button: the player goes to rate, so the dialogue is not asked again.
        /// </summary>
        public void Rate()
        {
            PlayerPrefs.SetInt(RATED_KEY, 1);
            PlayerPrefs.Save();
            ShowPannel(false);
        }
    }
}
