using UnityEngine;
using System;
using System.Collections.Generic;

namespace Alrelix
{
    /// <summary>
    /// Moves its object along a path at a constant speed, from waypoint to waypoint.
    /// </summary>
    public class PathFollower : MonoBehaviour
    {
        /// <summary>
        /// Raised when a Once path reaches its last waypoint; Loop and PingPong never finish, and
        /// Stop does not raise it.
        /// </summary>
        public static event Action OnFinished;

        private List<Vector3> m_Points;
        private int m_Next;
        private float m_Speed;
        private FollowType m_FollowType;
        private bool isFollowing;

        /// <summary>
        /// Starts from the current position towards the first waypoint (the last one going
        /// Backward); speed is in world units per second.
        /// </summary>
        public void Follow(PathData path, float speed, FollowType followType, FollowDirection direction)
        {
            m_Points = new List<Vector3>();
            for (int i = 0; i < path.wayPoints.Count; i++)
            {
                m_Points.Add(path.wayPoints[i].position);
            }
            if (direction == FollowDirection.Backward)
            {
                m_Points.Reverse();
            }

            m_Speed = speed;
            m_FollowType = followType;
            m_Next = 0;
            isFollowing = m_Points.Count > 0;
        }

        public void Stop()
        {
            isFollowing = false;
        }

        private void Update()
        {
            if (!isFollowing)
            {
                return;
            }

            transform.position = Vector3.MoveTowards(transform.position, m_Points[m_Next], m_Speed * Time.deltaTime);
            if (transform.position != m_Points[m_Next])
            {
                return;
            }

            m_Next++;
            if (m_Next < m_Points.Count)
            {
                return;
            }

            if (m_FollowType == FollowType.Loop)
            {
                m_Next = 0;
            }
            else if (m_FollowType == FollowType.PingPong)
            {
                m_Points.Reverse();
                m_Next = m_Points.Count > 1 ? 1 : 0;
            }
            else
            {
                isFollowing = false;
                OnFinished?.Invoke();
            }
        }
    }
}
