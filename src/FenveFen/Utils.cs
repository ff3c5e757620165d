// Files that import both FenveFen and Callano mean Callano.Utils by a bare Utils.
global using Utils = Callano.Utils;

using System;
using UnityEngine;

namespace FenveFen
{
    public static class Utils
    {
        /// <summary>
        /// The items as JSON, separated by commas.
        /// </summary>
        public static string ConvertToString<T>(T[] items)
        {
            return string.Join(", ", Array.ConvertAll(items, item => JsonUtility.ToJson(item)));
        }
    }
}
