using UnityEngine;

//----------------------------------------------------------------------------------------------------
public class RTCountdownTimer : CountdownTimer
{
    public RTCountdownTimer() { }
    public RTCountdownTimer(float time) : base(time) { }

    /// <summary>
    /// Real time keeps running while Time.timeScale is 0.
    /// </summary>
    protected override float GetTime()
    {
        return Time.realtimeSinceStartup;
    }
}
