using UnityEngine;

namespace Alrelix
{
    /// <summary>
    /// Sends a transform along a path that WaypointManager holds, through a PathFollower on its
    /// object.
    /// </summary>
    public static class TransformExtensions
    {
        public static void FollowPath(this Transform transform, string pathName, float speed, FollowType followType, FollowDirection direction)
        {
            PathFollower follower = transform.GetComponent<PathFollower>();
            if (follower == null)
            {
                follower = transform.gameObject.AddComponent<PathFollower>();
            }
            follower.Follow(WaypointManager.instance.GetPathData(pathName), speed, followType, direction);
        }

        /// <summary>
        /// Stops where the object is; OnFinished is not raised.
        /// </summary>
        public static void StopFollowing(this Transform transform)
        {
            PathFollower follower = transform.GetComponent<PathFollower>();
            if (follower != null)
            {
                follower.Stop();
            }
        }
    }
}
