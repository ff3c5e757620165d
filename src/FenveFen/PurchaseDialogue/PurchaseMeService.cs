using FenveFen.IAP;
using UnityEngine;

namespace FenveFen.PurchaseDialogue
{
    /// <summary>
    /// Kept across scenes; offers the full version in its dialogue while it is not bought.
    /// </summary>
    public class PurchaseMeService : DialoguePanel
    {
        public static PurchaseMeService Instance;

        [SerializeField] private Products m_FullVersion = Products.SKU_ADMOB;

        void Awake()
        {
            Instance = this;
            DontDestroyOnLoad(this);
        }

        /// <summary>
        /// Opens the dialogue and returns true, or returns false when the full version is owned.
        /// </summary>
        public bool ShowPurchaseDialogue(Scenes current_scene, Scenes target_scene)
        {
            if (Billing.IsBought(m_FullVersion.ToString()))
                return false;

            Debug.Log("PurchaseMe: " + m_FullVersion + " offered on leaving " + current_scene + " for " + target_scene);
            ShowPannel(true);
            return true;
        }
    }
}
