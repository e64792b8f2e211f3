/*
 * Measures a countdown against Unity's Time.time, read through the overridable GetTime. Run stores
 * the finish moment and duration, and every other query derives left time, elapsed time and
 * progress from these two values.
 */
using UnityEngine;

//----------------------------------------------------------------------------------------------------
public class CountdownTimer
{
    float _finishTime;
    float _totalTime = 1f;

    public CountdownTimer() { }
    public CountdownTimer(float time) { Run(time); }

    public void Run(float time)
    {
        _finishTime = GetTime() + time;
        _totalTime  = time;
    }

    public bool IsRunning()
    {
        // Uses >=, so the timer still counts as running at exactly its finish moment.
        return _finishTime >= GetTime();
    }

    public void Reset()
    {
        _finishTime = 0f;
    }

    public float LeftTime()
    {
        return IsRunning() == false ? 0f : (_finishTime - GetTime());
    }
    
    public float TotalTime()
    {
        return _totalTime;
    }

    public float PastTime()
    {
        return TotalTime() - LeftTime();
    }

    /// <summary>
    /// For example, after Run(3) at time 10, time 11.5 gives LeftTime 1.5, PastTime 1.5 and
    /// Progress 0.5.
    /// </summary>
    public float Progress()
    {
        return PastTime() / TotalTime();
    }

    protected virtual float GetTime()
    {
        return Time.time;
    }
}
