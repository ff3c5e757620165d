/*
 * Hashes a string to MD5 and returns the digest as lowercase hex text; the promo request uses it
 * to sign its query.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace PromoPlugin
{
    /// <summary>
    /// Crypto tools.
    /// </summary>
    public static class Crypto
    {
        /// <summary>
        /// The string is encoded as UTF-8 first, so non-ASCII characters hash by their UTF-8 bytes.
        /// </summary>
        public static string Md5Sum(string strToEncrypt)
        {
            UTF8Encoding uTF8Encoding = new UTF8Encoding();
            byte[] bytes = uTF8Encoding.GetBytes(strToEncrypt);
            MD5CryptoServiceProvider mD5CryptoServiceProvider = new MD5CryptoServiceProvider();
            byte[] array = mD5CryptoServiceProvider.ComputeHash(bytes);
            string text = string.Empty;
            for (int i = 0; i < array.Length; i++)
            {
                // Each byte becomes two lowercase hex digits, e.g. 10 gives "0a", so the 16-byte
                // digest yields 32 characters.
                text += Convert.ToString(array[i], 16).PadLeft(2, '0');
            }
            return text.PadLeft(32, '0');
        }
    }
}
