namespace PromoPlugin
{
    /// <summary>
    /// A bundle whose icon is to be downloaded, and where from.
    /// </summary>
    public class PackageInfo
    {
        public string app_bundle;

        public string icon_url;

        public PackageInfo(string app_bundle, string icon_url)
        {
            this.app_bundle = app_bundle;
            this.icon_url = icon_url;
        }
    }
}
