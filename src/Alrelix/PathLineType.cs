using UnityEngine;

namespace Alrelix
{
    /// <summary>
    /// This file defines the different types of lines that can be drawn between waypoints.
    /// </summary>
    public enum PathLineType
    {
        /// <summary>
        /// Unity serializes enums as ints, so add new line types at the end to keep saved PathData
        /// values.
        /// </summary>
        Straight,
        CatmullRomCurve,
        BezierCurve
    }

}
