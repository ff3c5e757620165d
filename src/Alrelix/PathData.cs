using UnityEngine;
using System.Collections.Generic;

namespace Alrelix
{
    /// <summary>
    /// This class stores a single path.
    /// </summary>
    ///
    public class PathData : ScriptableObject
    {

        /// <summary>
        /// The name associated with this path.
        /// </summary>
        public string pathName;

        /// <summary>
        /// The type of line that will be drawn between waypoints.
        /// </summary>
        public PathLineType pathLineType = PathLineType.Straight;

        /// <summary>
        /// Whether or not the object that this is attached to should remain at the end of the path after completion.
        /// </summary>
        public bool setObjectToEndPosition = false;

        /// <summary>
        /// Stores a set of waypoints defining the path.
        /// </summary>
        public List<Waypoint> wayPoints = new List<Waypoint>();
    }
}
