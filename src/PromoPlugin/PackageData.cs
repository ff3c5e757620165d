using UnityEngine;

namespace PromoPlugin
{
    /// <summary>
    /// A promo item with its downloaded icon, as announced to the promo views. Two are equal when
    /// they name the same bundle.
    /// </summary>
    public class PackageData
    {
        public Texture2D app_icon;

        public float app_weight;

        public string app_bundle;

        public string app_alias;

        public string app_name;

        public PackageData(PromoItem item, Texture2D icon)
        {
            app_icon = icon;
            app_weight = item.GetPromoWeight();
            app_bundle = item.app_bundle;
            app_alias = item.app_alias;
            app_name = item.app_name;
        }

        public override bool Equals(object obj)
        {
            PackageData other = obj as PackageData;
            return other != null && other.app_bundle == app_bundle;
        }

        public override int GetHashCode()
        {
            return app_bundle == null ? 0 : app_bundle.GetHashCode();
        }
    }
}
