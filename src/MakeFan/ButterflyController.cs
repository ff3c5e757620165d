/*
 * Flies a Spine butterfly between two points, waiting between flights. Start calls Move at once,
 * then waits a random 1–15 s before the first flight. Update moves it toward target at 8 units per
 * second. On arrival it waits a random 3–15 s, flips direction and calls Move again. Move picks a
 * random skin, sets the horizontal flip and the start point, and restarts the looping Move_1
 * animation. isActive true means waiting and false means flying, and each delayed call is tagged
 * with an id from MakeFanController.Instance.GetID().
 */
using DG.Tweening;
using Spine.Unity;
using UnityEngine;


namespace MakeFan
{
    public class ButterflyController : MonoBehaviour
    {
        [SerializeField] private Transform m_TargetPosition1;
        [SerializeField] private Transform m_TargetPosition2;
        [SerializeField] private bool m_IsAction;
        private Vector3 target;

        private SkeletonAnimation m_SkeletonAnimation;
        private Vector3 m_StartPosition;

        private bool isActive;
        /// <summary>
        /// Starts false, so the first Move in Start aims at m_TargetPosition2 from the mirrored
        /// start point.
        /// </summary>
        private bool direction;
        private string[] m_Skins = new string[] { "Blue", "Violet" };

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

            isActive = true;
            DOVirtual.DelayedCall(Random.Range(1.0f, 15.0f), () =>
            {
                isActive = false;
            }).SetId(MakeFanController.Instance.GetID());

            Move();
        }

        void Update()
        {
            if (!isActive)
            {
                transform.position = Vector3.MoveTowards(transform.position, target, 8 * Time.deltaTime);

                // Distance is measured in XY only. Setting isActive here stops this branch, so
                // each arrival schedules just one delayed call.
                if (Vector2.Distance(transform.position, target) < 0.1f)
                {
                    isActive = true;
                    DOVirtual.DelayedCall(Random.Range(3.0f, 15.0f), () =>
                    {
                        isActive = false;
                        direction = !direction;
                        Move();

                    }).SetId(MakeFanController.Instance.GetID());
                }
            }
        }

        /// <summary>
        /// Returns the elevation of the direction to target in degrees, from -90 to 90. For
        /// example, dy = 1 at distance 2 gives asin(0.5) = 30. It returns 0 when already on target,
        /// which avoids dividing by zero.
        /// </summary>
        private float CalculateAngle()
        {
            float deltaY = target.y - transform.position.y;
            float distance = Vector2.Distance(transform.position, target);

            if(distance != 0)
            {
                return Mathf.Asin(deltaY / distance) * Mathf.Rad2Deg;
            }
            else return 0;

        }

        void Move()
        {
            if (Random.value > 0.5f)
            {
                m_SkeletonAnimation.skeleton.SetSkin(m_Skins[0]);
            }
            else
            {
                m_SkeletonAnimation.skeleton.SetSkin(m_Skins[1]);
            }

            if (direction)
            {
                target = m_TargetPosition1.position;

                transform.localScale = new Vector3(1, 1, 1);
                // This direction flies from the recorded start position, unflipped.
                transform.position = new Vector3(m_StartPosition.x, m_StartPosition.y, m_StartPosition.z);
            }
            else
            {
                target = m_TargetPosition2.position;

                transform.localScale = new Vector3(-1, 1, 1);
                // The start x is mirrored about the world origin and the sprite is flipped
                // horizontally. For example, a start x of 5 makes this leg begin at x = -5.
                transform.position = new Vector3(-m_StartPosition.x, m_StartPosition.y, m_StartPosition.z);
            }

            m_SkeletonAnimation.state.SetAnimation(0, "Move_1", true);
        }
    }
}
