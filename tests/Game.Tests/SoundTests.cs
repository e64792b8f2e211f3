using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Zenmetor.SoundManager;
using Zenmetor.SoundManager.Internals;

public class SoundTests : EngineTest
{
    static AudioSource Source(string name)
    {
        return GameObject.Find("ZZZ_SoundManager").transform.Find(name).GetComponent<AudioSource>();
    }

    [Fact]
    public void SoundManagerLoadsItsBundlesThenPlaysEffectsAndMusic()
    {
        StartSound();
        Assert.NotNull(SoundManager.Instance);

        Assert.Null(SoundManager.Instance.GetEffect("no_such_effect"));
        // Disposing the handle must not stop a sound it already started.
        using (ISoundEffect swipe = SoundManager.Instance.GetEffect("screen_swipe"))
        {
            swipe.Play();
        }
        AudioSource swipeSource = Source("screen_swipe");
        Assert.True(swipeSource.isPlaying);
        Assert.Equal("screenswipe", swipeSource.clip.name);
        Assert.Equal(0.8f, swipeSource.volume, 4);

        ISoundEffectInstance music = SoundManager.Instance.GetEffect("music_menu").SpawnInstance();
        music.Play();
        AudioSource musicSource = Source("music_menu");
        Assert.True(musicSource.loop);
        SoundManager.Instance.VolumeMusic = 0.5f;
        // Music volume scales only music: 0.5 × 0.5 = 0.25, while the effect keeps its 0.8.
        Assert.Equal(0.25f, musicSource.volume, 4);
        Assert.Equal(0.8f, swipeSource.volume, 4);

        // The fade lasts 0.25 s: 4 frames in the music is quieter but playing, and after 6 more it
        // has stopped at 0.
        SoundManager.Instance.PauseSoundSystem(0.25f);
        Player.Run(4);
        Assert.True(musicSource.isPlaying);
        Assert.InRange(musicSource.volume, 0.01f, 0.2f);
        Player.Run(6);
        Assert.False(musicSource.isPlaying);
        Assert.Equal(0f, musicSource.volume);

        SoundManager.Instance.ResumeSoundSystem(0f);
        Assert.True(musicSource.isPlaying);
        Assert.Equal(0.25f, musicSource.volume, 4);

        music.Stop();
        Assert.False(musicSource.isPlaying);
        music.Dispose();
        Player.Frame();
        // Dispose removes the source only on the next frame.
        Assert.True(musicSource == null);
    }

    [Fact]
    public void ScheduledActionRunsOnThePumpWithoutCountingAppPause()
    {
        var fired = new List<float>();
        float start = UpdatePump.Instance.realGameTime;
        new ScheduledAction().Schedule(0.5f, args => fired.Add(UpdatePump.Instance.realGameTime), null);
        // A zero delay runs inside Schedule with the given arguments, before any frame.
        new ScheduledAction().Schedule(0f, args => fired.Add((float)args[0]), new object[] { -1f });
        Assert.Equal(new[] { -1f }, fired);

        Player.Run(5);
        Player.PauseApplication(1f);
        Player.Run(5);
        Assert.Single(fired);
        // Game time leaves out the 1 s the application spent paused.
        Assert.Equal(Time.realtimeSinceStartup - 1f, UpdatePump.Instance.realGameTime, 3);

        Player.Run(6);
        Assert.Equal(2, fired.Count);
        // The 0.5 s action fires by game time, within about a frame of its delay.
        Assert.InRange(fired[1] - start, 0.5f, 0.55f);

        var repeating = new ScheduledAction();
        int repeats = 0;
        System.Action<object[]> repeat = null;
        // An action may reschedule itself from its own callback; it stops after three runs.
        repeat = args => { if (++repeats < 3) repeating.Schedule(0.1f, repeat, null); };
        repeating.Schedule(0.1f, repeat, null);
        Player.Run(20);
        Assert.Equal(3, repeats);
    }
}
