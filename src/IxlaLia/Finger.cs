using UnityEngine;

namespace IxlaLia
{
    /// <summary>
    /// The hint finger that the tutorial primitives move and animate.
    /// </summary>
    public class Finger : MonoBehaviour
    {
    }
}
