// Stand-in for the game's Google ads manager: no ads are shown, it only keeps the banner's state.
namespace FenveFen
{
    public class ManagerGoogle
    {
        private static ManagerGoogle m_Instance;

        public static ManagerGoogle Instance
        {
            get { return m_Instance ?? (m_Instance = new ManagerGoogle()); }
        }

        /// <summary>
        /// True while the scene loader's banner settings are overridden.
        /// </summary>
        public bool IsBannerOverridden { get; private set; }

        public bool IsSmallBannerHidden { get; private set; }

        public void OverrideBannerSettings(bool value)
        {
            IsBannerOverridden = value;
        }

        public void HideSmallBanner(bool hide)
        {
            IsSmallBannerHidden = hide;
        }
    }
}
