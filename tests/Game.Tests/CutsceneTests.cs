/*
 * Plays cutscene tracks and single cutscene commands against a test scene that holds a camera, a
 * player and a door. The constructor first boots the game and opens its HUD. Commands are driven
 * by calling Begin and then Next once per frame until it returns false. The tests then read
 * transforms, camera settings, pause state, playing sounds and HUD labels.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class CutsceneTests : EngineTest
{
    readonly Main mMain;
    readonly GameObject mScene;

    public CutsceneTests()
    {
        mMain = StartGame();
        mMain.Nui.OpenHudScreen();
        mScene = (GameObject)Object.Instantiate(Resources.Load("TestData/Cutscene"));
        Player.Frame();
    }

    /// <summary>
    /// Looks a component up by its path under the instantiated scene's root.
    /// </summary>
    T Find<T>(string path) where T : Component
    {
        return mScene.transform.Find(path).GetComponent<T>();
    }

    [Fact]
    public void TrackRunsItsNumberedCommandsFrameByFrame()
    {
        CutSceneTrack track = Find<CutSceneTrack>("Track");
        // A fresh track is not valid until its child commands are added and sorted by serial.
        Assert.False(track.IsValid);
        foreach (CutSceneCommand command in track.GetComponentsInChildren<CutSceneCommand>())
        {
            track.AddCommand(command);
        }
        track.SortCommandListWithSerial();
        int cameraUpdates = 0;
        mMain.Events.onCameraLateUpdate += () => cameraUpdates++;
        Transform camera = mScene.transform.Find("Camera");
        Transform player = mScene.transform.Find("Player");

        track.Begin();
        // Beginning the track starts a fade-in on the game's fader.
        Assert.True(mMain.Nui.fader.IsFadingIn());
        var playerX = new List<float>();
        bool paused = false;
        int frames = 0;
        while (track.Next())
        {
            Player.Frame();
            playerX.Add(player.position.x);
            paused |= TimeControl.IsPaused();
            // Caps the loop at 300 frames, so a track whose Next never returns false fails instead
            // of hanging.
            Assert.True(++frames < 300);
        }

        Assert.True(cameraUpdates > 5);
        Assert.Contains(3f, playerX);
        Assert.True(paused);
        // Time was paused at some point during the track and is running again once it ends.
        Assert.False(TimeControl.IsPaused());
        Assert.True(Find<ManualDoor>("Door").IsOpen);
        Assert.Equal(new Vector3(1, 2, 3), camera.position);
        Assert.False(Find<GameCamera>("Camera").enabled);
        Assert.Equal(new Vector3(-2, 0, 0), player.position);
        // After the track the player stands at (-2, 0, 0) facing forward, and the game camera is
        // left disabled.
        Near(Vector3.forward, player.forward);
        Assert.Equal(60f, Find<Camera>("Camera").fieldOfView);
        UILabel boss = mMain.Nui.hud.transform.Find("BossName").GetComponent<UILabel>();
        Assert.Equal("The Commander", boss.text);
        Player.Run(10);
        // The boss name is set during the track, and its label reaches full alpha within ten more
        // frames.
        Assert.Equal(1f, boss.alpha);
        Assert.True(GameObject.Find("ZZZ_SoundManager").transform.Find("screen_swipe").GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void FollowCamerasTrackThePlayer()
    {
        Transform camera = mScene.transform.Find("Camera");
        Transform player = mScene.transform.Find("Player");
        // The player is placed at (0, 5, 0) and turned 90 degrees about the vertical axis. After
        // 60 frames the follow camera sits near (0.7071, 7, 0.7071).
        player.position = new Vector3(0, 5, 0);
        player.rotation = Quaternion.Euler(0, 90, 0);
        var follow = new GameObject("Follow").AddComponent<CutSceneCommandFollowCamera>();
        follow.lookAtOffset = new Vector3(2, 1, 2);
        Assert.False(follow.enabled);
        follow.Begin();
        Assert.Same(player, follow.target);
        // Begin finds the scene's player as the target and sets the camera's field of view to 70.
        Assert.Equal(70f, Find<Camera>("Camera").fieldOfView);
        float before = Vector3.Distance(camera.position, player.position);
        Player.Run(60);
        Assert.True(follow.Next());
        Assert.True(Vector3.Distance(camera.position, player.position) < before);
        Assert.True(Vector3.Distance(new Vector3(0.7071f, 7, 0.7071f), camera.position) < 0.1f);
        follow.End();
        Assert.False(follow.enabled);

        var followUp = new GameObject("FollowUp").AddComponent<CutSceneCommandFollowUpPlayerCamera>();
        followUp.Time = 1f;
        // Pointing the camera straight up leaves it a large angle to turn towards the player.
        camera.rotation = Quaternion.LookRotation(Vector3.up);
        followUp.Begin();
        float angle = Vector3.Angle(camera.forward, player.position - camera.position);
        Player.Run(10);
        Assert.True(followUp.Next());
        Assert.True(Vector3.Angle(camera.forward, player.position - camera.position) < angle);
        Player.Run(30);
        // With Time set to 1, the follow-up command has finished 40 frames after Begin.
        Assert.False(followUp.Next());
    }

    [Fact]
    public void SceneActionsRunOnActivateOrOnEffectOutsideTracks()
    {
        var doorOpener = new GameObject("Opener").AddComponent<OpenDoor>();
        doorOpener.door = Find<ManualDoor>("Door");
        doorOpener.SendMessage("OnActivate");
        Assert.True(doorOpener.door.IsOpen);

        var alone = new GameObject("Alone").AddComponent<PlaySound>();
        alone.sound = "music_menu";
        alone.loop = true;
        alone.SendMessage("OnActivate");
        AudioSource music = GameObject.Find("ZZZ_SoundManager").transform.Find("music_menu").GetComponent<AudioSource>();
        Assert.True(music.isPlaying && music.loop);

        var effect = new GameObject("Effect").AddComponent<Effect>();
        var inEffect = new GameObject("Swipe").AddComponent<PlaySound>();
        inEffect.transform.parent = effect.transform;
        inEffect.sound = "screen_swipe";
        inEffect.gameObject.AddComponent<ShakeCamera>();
        inEffect.SendMessage("OnActivate");
        // A sound under an Effect is not played on OnActivate, unlike the standalone one above.
        Assert.Null(GameObject.Find("ZZZ_SoundManager").transform.Find("screen_swipe"));

        Transform camera = mScene.transform.Find("Camera");
        Vector3 rest = camera.position;
        effect.Play();
        Assert.NotNull(GameObject.Find("ZZZ_SoundManager").transform.Find("screen_swipe"));
        Player.Run(3);
        Assert.True(Find<GameCamera>("Camera").IsShaking);
        Assert.NotEqual(rest, camera.position);
        Player.Run(10);
        Assert.False(Find<GameCamera>("Camera").IsShaking);
        Player.Frame();
        // Playing the effect starts the sound and a camera shake. The shake ends within ten
        // frames, and one more frame returns the camera to its rest position.
        Near(rest, camera.position);
    }
}
