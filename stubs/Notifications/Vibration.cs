// Stand-in for the vibration plugin: a plain device that logs each vibration.
using UnityEngine;

public static class Vibration
{
    public static bool HasVibrator()
    {
        return true;
    }

    public static void Vibrate(long milliseconds)
    {
        if (milliseconds > 0)
        {
            Debug.Log("Vibrate " + milliseconds + " ms");
        }
    }
}
