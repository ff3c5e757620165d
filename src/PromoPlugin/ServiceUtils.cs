/*
 * Provides the static helpers the promo code relies on: an Android check for installed apps, the
 * rule for which apps may be promoted, and platform numbers and names that can be overridden. It
 * also wraps the app identifier and turns a texture into a centered sprite.
 */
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
        /// <summary>
        /// A negative value means no override, so GetPlatform returns its default of 0.
        /// </summary>
        private static int platform_override = -1;

        private static string saved_locale_alias;

        /// <summary>
        /// Uses the Android PackageManager: an app counts as installed when it has a launch intent.
        /// </summary>
        public static bool IsAppInstalled(string bundleID)
        {
            using AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            using AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            using AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");
            AndroidJavaObject launchIntent = null;
            try
            {
                launchIntent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", bundleID);
            }
            catch (Exception)
            {
            }
            if (PromoModule.debug)
            {
                Debug.Log(bundleID + " installed = " + (launchIntent != null));
            }
            launchIntent?.Dispose();
            return launchIntent != null;
        }

        public static bool IsMobilePlatform()
        {
            return true;
        }

        public static bool IsAppAllowed(string bundleID)
        {
            // An app is allowed only if it is not installed on the device and is not this app
            // itself.
            bool allowed = !IsAppInstalled(bundleID) && !GetAppBundle().Equals(bundleID);
            if (PromoModule.debug)
            {
                Debug.Log("PromoModule: IsAppAllowed (" + bundleID + ") = " + allowed);
            }
            return allowed;
        }

        public static void OverridePlatform(int target = -1)
        {
            platform_override = target;
            // Clears saved_locale_alias so it is rebuilt for the new platform.
            saved_locale_alias = null;
        }

        public static int GetPlatform()
        {
            int platform = 0;
            // Without an override this is always 0, which GetPlatformName maps to "Android".
            return (platform_override < 0) ? platform : platform_override;
        }

        public static string GetPlatformName(int platform = -1)
        {
            string result = string.Empty;
            // Numbers other than 0, 1 and 2 give an empty name.
            switch ((platform < 0) ? GetPlatform() : platform)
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
                // The sprite covers the whole texture and has its pivot at the center; a null
                // texture gives null.
                return Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            }
            return null;
        }
    }
}
