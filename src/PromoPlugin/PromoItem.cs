using System;

namespace PromoPlugin
{
    /// <summary>
    /// One game of the publisher as the promo server sends it in the promo set.
    /// </summary>
    [Serializable]
    public class PromoItem
    {
        public string app_bundle;

        public string app_name;

        public string app_alias;

        public string icon_url;

        public float app_weight;

        public float GetPromoWeight()
        {
            return app_weight;
        }
    }
}
