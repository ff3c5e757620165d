/*
 * Drives the car every frame from mouse or touch input. While the button is held after a press,
 * the car moves toward the pointer's x, clamped to between -2 and 2, and toward a point below it.
 * At other times it keeps drifting downward. Speed rises while held and falls otherwise, and the
 * step taken each frame depends on it. Touching an object named "road" disables that object's
 * collider and asks RoadController for the next road part.
 */
using UnityEngine;

namespace Road
{
    public class MainCarController : MonoBehaviour
    {
        #region Public variables
        #endregion

        #region Inspector variables
        /// <summary>
        /// These fields are not serialized, so they always start as false and 0.
        /// </summary>
        bool isDown;
        float speed;
        #endregion

        #region Private variables
        #endregion

        #region Methods
        private void OnMoudeDown()
        {
            if (!isDown)
            {
                isDown = true;
            }
        }

        private void Update()
        {
            #region Touch
            // This is an else-if chain, so on the press frame the flag is only set and the car
            // does not move that frame.
            if (Input.GetMouseButtonDown(0))
            {
                if (!isDown)
                {
                    isDown = true;
                }
            }
            else if (Input.GetMouseButton(0))
            {
                if (isDown)
                {
                    Vector3 position = Camera.main.ScreenToWorldPoint( Input.mousePosition);
                    position.z = 0f;
                    // The target lies `speed` units below the car. MoveTowards takes a straight
                    // step of speed times deltaTime toward it, so sideways and downward motion
                    // share that step. At speed 2 and 0.02 s per frame, the step is 0.04 units.
                    position.y = transform.position.y - speed;
                    if (position.x < -2f)
                    {
                        position.x = -2f;
                    }
                    if (position.x > 2f)
                    {
                        position.x = 2f;
                    }
                    transform.position = Vector3.MoveTowards(transform.position, position, speed * Time.deltaTime);
                }
            }
            else if (Input.GetMouseButtonUp(0))
            {
                isDown = false;
            }
            else
            {
                // When there is no input, the car keeps drifting downward at the current, decaying
                // speed.
                Vector3 position = transform.position;
                position.z = 0f;
                position.y = transform.position.y - speed;
                transform.position = Vector3.MoveTowards(transform.position, position, speed * Time.deltaTime);
            }
            #endregion
            ChangeSpeed();
        }

        /// <summary>
        /// Speed changes by 0.05 per frame, not per second, and is kept between 0 and 4. From rest,
        /// it takes 80 held frames to reach 4 and 80 released frames to return to 0.
        /// </summary>
        void ChangeSpeed()
        {
            Debug.Log(speed);
            if (isDown)
            {
                speed += 0.05f;
            }
            else
            {
                speed -= 0.05f;
            }

            if (speed > 4f)
            {
                speed = 4f;

            }
            if (speed < 0f)
            {
                speed = 0f;
            }
        }

        private void OnCollisionEnter2D(Collision2D coll)
        {
            if (coll.gameObject.name == "road")
            {
                // Disabling the road piece's collider stops the same piece from requesting another
                // part on a later contact.
                coll.collider.enabled = false;
                RoadController.Instance.GenerateNextPart();
            }
        }

        #endregion
    }
}
