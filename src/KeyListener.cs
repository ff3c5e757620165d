/*
 * Persistent component that checks a configurable key list each frame and raises a static event
 * once for every listed key pressed down that frame.
 */
using UnityEngine;



public class KeyListener : MonoBehaviour
{
    public KeyCode[] keys_to_check = new KeyCode[] { KeyCode.Escape, KeyCode.F12 };

    public delegate void Callback(KeyCode key);
    public static event Callback OnKeyPressed;

    void Awake()
    {
        DontDestroyOnLoad(this);
    }

    void Update()
    {
        // With no subscribers, no keys are polled.
        if (OnKeyPressed != null)
            for (int i = 0; i < keys_to_check.Length; i++)
            {
                if (Input.GetKeyDown(keys_to_check[i]))
                {
                    OnKeyPressed(keys_to_check[i]);
                }
            }
    }
}
