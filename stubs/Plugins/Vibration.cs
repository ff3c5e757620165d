// Stand-in for the Vibration plugin (the device's vibrator; nothing vibrates here): it records each call.
using System.Collections.Generic;
using UnityEngine;

public static class Vibration
{
    // The length in milliseconds of each Vibrate call since the engine was last reset.
    public static readonly List<long> Calls = new List<long>();

    static Vibration() { EngineHost.Resetting += Calls.Clear; }

    public static void Vibrate(long milliseconds)
    {
        Calls.Add(milliseconds);
        Debug.Log("vibrate " + milliseconds + " ms");
    }
}
