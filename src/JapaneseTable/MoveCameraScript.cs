/*
 * Moves this object toward the Peppa object at 10 units per second, but only while that object's x
 * position is positive.
 */
using UnityEngine;

namespace JapaneseTable
{
    public class MoveCameraScript : MonoBehaviour
    {
        public GameObject Peppa;
        Vector3 pos;
        float speed=10;
        // Update is called once per frame
        void Update()
        {
            if(Peppa.transform.position.x>0)
            {
                pos = Vector3.MoveTowards(transform.position, Peppa.transform.position, speed * Time.deltaTime);
                // Fixes depth at -10 and height at 0, so only x follows the target.
                pos.z = -10;
                pos.y = 0;
                transform.position = pos;
            }
        }
    }
}
