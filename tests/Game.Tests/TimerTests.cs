/*
 * Checks game-time and real-time countdown timers and the MiniScript components built on them,
 * stepping the engine with Player.Run and switching Time.timeScale to pull game time and real time
 * apart. The MiniScript tests log each callback into a list so they can check the order of init,
 * update, timeout and destroy.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class TimerTests : EngineTest
{
    [Fact]
    public void CountdownTimerCountsGameTimeAndRealTimeTimerIgnoresTimeScale()
    {
        var game = new CountdownTimer(1f);
        var real = new RTCountdownTimer(1f);
        // With timeScale at 0 the game timer must not move, while fifteen steps are expected to
        // cover half of the real-time timer's one second.
        Time.timeScale = 0f;
        Player.Run(15);
        Assert.Equal(0f, game.PastTime(), 3);
        Assert.Equal(0.5f, real.Progress(), 2);

        Time.timeScale = 1f;
        // Sixteen more steps take the real timer past its second, so it stops with 0 left; the
        // game timer has only had these steps and is still running.
        Player.Run(16);
        Assert.True(game.IsRunning());
        Assert.False(real.IsRunning());
        Assert.Equal(0f, real.LeftTime());

        // Reset stops the timer but keeps its total of 1.
        game.Reset();
        Assert.False(game.IsRunning());
        Assert.Equal(1f, game.TotalTime());
    }

    [Fact]
    public void MiniScriptRunsInitUpdatesThenTimesOutAndDestroysItself()
    {
        var calls = new List<string>();
        MiniScript script = Add<MiniScript>();
        // Charge takes the duration, a parameter read back in init through Param, then the init,
        // update and timeout callbacks.
        script.Charge(0.5f, 7, s => calls.Add("init" + s.Param<int>()), s => calls.Add("update"), s => calls.Add("timeout"));
        script.onDestroy += s => calls.Add("destroyed");

        Player.Run(20);

        Assert.Equal("init7", calls[0]);
        Assert.Equal(new[] { "update", "timeout", "destroyed" }, calls.GetRange(calls.Count - 3, 3));
        // Updates are checked as a range of 14 to 17 over the twenty steps, with one update just
        // before the timeout.
        Assert.InRange(calls.FindAll(c => c == "update").Count, 14, 17);
        // Unity's overloaded equality reports a destroyed object as null.
        Assert.True(script == null);
    }

    [Fact]
    public void LevelLoadEndsMiniScriptWithoutTimeout()
    {
        var calls = new List<string>();
        MiniScript script = Add<MiniScript>();
        Object.DontDestroyOnLoad(script.gameObject);
        script.Charge(5f, null, null, null, s => calls.Add("timeout"));
        script.onDestroy += s => calls.Add("destroyed");
        Player.Run(2);

        // The level load ends the script long before its 5 second timeout: only destroyed is
        // logged, and the component is gone while its DontDestroyOnLoad game object stays.
        Application.LoadLevel("Home");
        Player.Run(1);

        Assert.Equal(new[] { "destroyed" }, calls);
        Assert.True(script == null);
        Assert.False(script.gameObject == null);
    }

    [Fact]
    public void RealTimeMiniScriptTimesOutWhileGameTimeIsPaused()
    {
        bool timedOut = false;
        RTMiniScript script = Add<RTMiniScript>();
        script.Charge(0.5f, null, null, null, s => timedOut = true);
        // Game time is frozen, so the timeout can only come from real time, which the Timer type
        // check confirms.
        Time.timeScale = 0f;

        Player.Run(20);

        Assert.True(timedOut);
        Assert.IsType<RTCountdownTimer>(script.Timer);
    }
}
