using UnityEngine;

/// <summary>
/// Game time: it stops while any kind of pause is on. realTime counts real seconds since the last
/// Restart.
/// </summary>
public static class TimeControl
{
    public enum PauseTypes
    {
        CutScene,
        Menu,
    }

    private static int sPauses;
    private static float sStartTime;

    public static float realTime
    {
        get { return Time.realtimeSinceStartup - sStartTime; }
    }

    public static void Restart()
    {
        sPauses = 0;
        sStartTime = Time.realtimeSinceStartup;
        Time.timeScale = 1f;
    }

    public static void Pause(bool pause, PauseTypes type)
    {
        if (pause)
        {
            sPauses |= 1 << (int)type;
        }
        else
        {
            sPauses &= ~(1 << (int)type);
        }
        Time.timeScale = IsPaused() ? 0f : 1f;
    }

    public static bool IsPaused()
    {
        return sPauses != 0;
    }
}
