using UnityEngine;
using System.Collections.Generic;

namespace Alrelix
{
    /// <summary>
    /// This class manages the storage of path assets.
    /// </summary>
    public class WaypointManager : MonoBehaviour
    {

        /// <summary>
        /// Stores a reference to the waypoint manager itself.
        /// </summary>
        private static WaypointManager _instance;

        /// <summary>
        /// Stores a dictionary for fast lookup of paths by name based on dictionary.
        /// </summary>
        private Dictionary<string, PathData> _pathDic;

        /// <summary>
        /// Stores all of the paths in use.
        /// </summary>
        public List<PathData> pathList = new List<PathData>();

        /// <summary>
        /// Finds and initialises the first WaypointManager in the scene on first access only. If
        /// none exists, FindObjectOfType returns null and the Init call throws.
        /// </summary>
        public static WaypointManager instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<WaypointManager>();
                    _instance.Init();
                }

                return _instance;
            }
        }

        /// <summary>
        /// Defines a reference to the current path that's being edited in the editor.
        /// </summary>
        public PathData selected { get; set; }

        private void Init()
        {
            // This requires a Collider on the same GameObject, or GetComponent returns null and
            // this line throws.
            GetComponent<Collider>().enabled = false; // we never need this, and it gets in the way.

            _pathDic = new Dictionary<string, PathData>(pathList.Count);
            for (int i = 0; i < pathList.Count; i++)
            {
                // Dictionary.Add throws on a duplicate or null pathName, so every path needs a
                // unique, non-null name.
                _pathDic.Add(pathList[i].pathName, pathList[i]);
            }
        }

        /// <summary>
        /// Returns null for an unknown name. A null name throws. The lookup table exists only after
        /// the instance getter has run Init.
        /// </summary>
        public PathData GetPathData(string pathName)
        {
            if (_pathDic.ContainsKey(pathName))
            {
                return _pathDic[pathName];
            }

            return null;
        }
    }
}
