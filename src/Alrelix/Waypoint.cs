using UnityEngine;

namespace Alrelix
{
    /// <summary>
    /// One point of a path, in world space.
    /// </summary>
    [System.Serializable]
    public class Waypoint
    {
        public Vector3 position;
    }
}
