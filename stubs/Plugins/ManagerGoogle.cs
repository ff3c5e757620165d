// Stand-in for the game's Google ads manager: no ads are shown, so its banner calls do nothing.
namespace FenveFen
{
    public class ManagerGoogle
    {
        private static ManagerGoogle m_Instance;

        public static ManagerGoogle Instance
        {
            get { return m_Instance ?? (m_Instance = new ManagerGoogle()); }
        }

        public void OverrideBannerSettings(bool value)
        {
        }

        public void HideSmallBanner(bool hide)
        {
        }
    }
}
