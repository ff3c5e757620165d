/*
 * Declares two plain enums: three traversal modes and two directions.
 */
using UnityEngine;

namespace Alrelix
{
    public enum FollowType
    {
        Once,
        Loop,
        PingPong
    }

    public enum FollowDirection
    {
        Forward,
        Backward
    }
}
