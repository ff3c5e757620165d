using System;
using System.IO;
using PromoPlugin;
using UnityEngine;

namespace PromoPlugin
{
    /// <summary>
    /// Provides some service features
    /// </summary>
    public static class ServiceUtils
    {
        private static int platform_override = -1;

        private static string saved_locale_alias;

        public static bool IsAppInstalled(string bundleID)
        {
            using AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            using AndroidJavaObject androidJavaObject = androidJavaClass.GetStatic<AndroidJavaObject>("currentActivity");
            using AndroidJavaObject androidJavaObject2 = androidJavaObject.Call<AndroidJavaObject>("getPackageManager");
            AndroidJavaObject androidJavaObject3 = null;
            try
            {
                androidJavaObject3 = androidJavaObject2.Call<AndroidJavaObject>("getLaunchIntentForPackage", bundleID);
            }
            catch (Exception)
            {
            }
            if (PromoModule.debug)
            {
                Debug.Log(bundleID + " installed = " + (androidJavaObject3 != null));
            }
            androidJavaObject3?.Dispose();
            return androidJavaObject3 != null;
        }

        public static bool IsMobilePlatform()
        {
            return true;
        }

        public static bool IsAppAllowed(string bundleID)
        {
            bool flag = !IsAppInstalled(bundleID) && !GetAppBundle().Equals(bundleID);
            if (PromoModule.debug)
            {
                Debug.Log("PromoModule: IsAppAllowed (" + bundleID + ") = " + flag);
            }
            return flag;
        }

        public static void OverridePlatform(int target = -1)
        {
            platform_override = target;
            saved_locale_alias = null;
        }

        public static int GetPlatform()
        {
            int num = 0;
            num = 0;
            return (platform_override < 0) ? num : platform_override;
        }

        public static string GetPlatformName(int p = -1)
        {
            string result = string.Empty;
            switch ((p < 0) ? GetPlatform() : p)
            {
                case 0:
                    result = "Android";
                    break;
                case 1:
                    result = "IOS";
                    break;
                case 2:
                    result = "WP";
                    break;
            }
            return result;
        }

        public static string GetAppBundle()
        {
            return Application.identifier;
        }

        public static Sprite TextureToSprite(Texture2D texture)
        {
            if (texture != null)
            {
                return Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            }
            return null;
        }
    }
}
