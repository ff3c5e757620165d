/*
 * Crawls a Spine caterpillar from its start position toward m_TargetPosition at 1 unit per second,
 * tilted toward the target. The first crawl begins after a random 1–15 s. On arrival it waits a
 * random 3–15 s, snaps back to the start and repeats. When m_IsAction is set, a click during a
 * crawl pauses it in Idle for one second. isActive true means paused or waiting.
 */
using DG.Tweening;
using Spine.Unity;
using UnityEngine;


namespace MakeFan
{
    public class CaterpillarController : MonoBehaviour
    {
        [SerializeField] private Transform m_TargetPosition;
        [SerializeField] private bool m_IsAction;

        private SkeletonAnimation m_SkeletonAnimation;
        private Vector3 m_StartPosition;

        private bool isActive;

        private void Start()
        {
            if (m_SkeletonAnimation == null)
            {
                m_SkeletonAnimation = gameObject.GetComponent<SkeletonAnimation>();
            }
            if (m_SkeletonAnimation.state == null)
            {
                m_SkeletonAnimation.Initialize(false);
            }

            m_StartPosition = transform.position;

            m_SkeletonAnimation.state.SetAnimation(0, "Move", true);

            isActive = true;
            DOVirtual.DelayedCall(Random.Range(1.0f, 15.0f), () =>
            {
                isActive = false;
            }).SetId(MakeFanController.Instance.GetID());
        }

        void OnMouseDown()
        {
            // Clicks count only while crawling, because during a wait or an earlier pause isActive
            // is already true.
            if(!isActive && m_IsAction)
            {
                isActive = true;
                m_SkeletonAnimation.state.SetAnimation(0, "Idle", true);

                DOVirtual.DelayedCall(1, () =>
                {
                    isActive = false;
                    m_SkeletonAnimation.state.SetAnimation(0, "Move", true);
                }).SetId(MakeFanController.Instance.GetID());
            }
        }

        void Update()
        {
            if (!isActive)
            {
                transform.position = Vector3.MoveTowards(transform.position, m_TargetPosition.position, 1 * Time.deltaTime);
                // Only the Z tilt is set. A target below the caterpillar gives a negative angle.
                transform.rotation = Quaternion.Euler(new Vector3(0, 0, CalculateAngle()));

                if (Vector2.Distance(transform.position, m_TargetPosition.position) < 0.1f)
                {
                    isActive = true;
                    DOVirtual.DelayedCall(Random.Range(3.0f, 15.0f), () =>
                    {
                        isActive = false;
                        // Returns to the start position recorded in Start, so each crawl covers
                        // the same path.
                        transform.position = m_StartPosition;
                        m_SkeletonAnimation.state.SetAnimation(0, "Move", true);
                    }).SetId(MakeFanController.Instance.GetID());
                }
            }
        }

        /// <summary>
        /// asin of dy over the XY distance gives -90 to 90 degrees. For example, dy = -1 at
        /// distance 2 gives -30. Zero distance returns 0 instead of dividing by zero.
        /// </summary>
        private float CalculateAngle()
        {
            float deltaY = m_TargetPosition.position.y - transform.position.y;
            float distance = Vector2.Distance(transform.position, m_TargetPosition.position);

            if (distance != 0)
            {
                return Mathf.Asin(deltaY / distance) * Mathf.Rad2Deg;
            }
            else return 0;

        }
    }
}
