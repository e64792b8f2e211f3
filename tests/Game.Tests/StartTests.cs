/*
 * Boots the whole game through StartGame and checks app-level behaviour: subsystem start-up,
 * suspend and resume, music and stingers, network-dependent offers, forced update prompts, travel
 * to missions and the loading window. Tests act through App, Main and Boot and step frames or
 * pause the application through Player. Results come from the log, from player data reloaded with
 * PlayerInfo.Load, from found UI objects and from the loaded level name. SetSetting writes into
 * GameSettings by reflection, so a test can set any setting by name.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;
using Zenmetor.SoundManager;

public class StartTests : EngineTest
{
    /// <summary>
    /// Reaches the private _values dictionary of GameSettings by reflection; renaming that field or
    /// changing its type makes this throw.
    /// </summary>
    static void SetSetting(Main main, string name, string value)
    {
        var values = (Dictionary<string, string>)typeof(GameSettings).GetField("_values", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(main.Settings);
        values[name] = value;
    }

    [Fact]
    public void BootStartsAppMainAndEverySubsystem()
    {
        Main main = StartGame();

        Assert.True(App.Exists());
        Assert.NotNull(main);
        Assert.True(BundleManager.Instance.IsReady());
        Assert.NotNull(SoundManager.Instance);
        Assert.True(Singleton<PluginManager>.Instance.IsInitialized);
        // After a fresh boot, both A/B testing counters read 0.
        Assert.Equal(0, Zenmetor.ABTesting.ABTesting.parameters.Get("__MinutesSinceFirstLaunch"));
        Assert.Equal(0, Zenmetor.ABTesting.ABTesting.parameters.Get("__StoryMissionsCompleted"));
        Assert.Contains("Main: started.", Log);
        Assert.Contains("Loaded XML BundleData/SoundManager/Config.asset", Log);
        Assert.Contains("[Store] Iap: Initialized.", Log);

        // Both ids are added, but the story missions counter reads 1, so only m01 counts as a
        // story mission.
        main.PlayerInfo.missions.completed.Add("m01");
        main.PlayerInfo.missions.completed.Add("e01");
        Boot.UpdateABTestingParameters();
        Assert.Equal(1, Zenmetor.ABTesting.ABTesting.parameters.Get("__StoryMissionsCompleted"));
    }

    [Fact]
    public void SuspendAndResumeKeepTheSessionAndPauseAStartedMission()
    {
        Main main = StartGame();
        int suspended = 0;
        main.Events.onAppSuspended += () => suspended++;

        // With no game scene, a pause ends the analytics session and fires onAppSuspended once.
        // Session id 1 is kept in memory and in the saved data, and no pause popup opens.
        Player.PauseApplication(5f);
        Assert.Equal(1, main.PlayerInfo.statistics.globalStatistics.sessionId);
        Assert.Equal(1, suspended);
        Assert.Equal(1, PlayerInfo.Load().statistics.globalStatistics.sessionId);
        Assert.Contains("Analytics: session APP SESSION_STOP", Log);
        Assert.Null(GameObject.Find("PausePopup"));

        // In a game scene with a started mission, the next suspend also pauses gameplay: a
        // PausePopup opens and the time scale drops to 0, while the session id stays 1.
        main.AppGame.isGameScene = true;
        Scene scene = Add<Scene>("Scene");
        Scene.Mission = new Mission();
        scene.IsGameStarted = true;
        Player.PauseApplication(5f);
        Assert.Equal(1, PlayerInfo.Load().statistics.globalStatistics.sessionId);
        Assert.NotNull(GameObject.Find("PausePopup"));
        Assert.True(TimeControl.IsPaused());
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void MusicQueuesTracksAndStingersFadeItOutAndIn()
    {
        Main main = StartGame();
        App app = App.Instance;
        Transform sounds = GameObject.Find("ZZZ_SoundManager").transform;

        // A second PlayMusic queues behind the playing track, and the unknown name does not
        // displace it. After one frame the queued track plays and the old track's sound object is
        // destroyed.
        app.PlayMusic("music_menu");
        app.PlayMusic("music_mission");
        app.PlayMusic("no_such_track");
        AudioSource menu = sounds.Find("music_menu").GetComponent<AudioSource>();
        AudioSource mission = sounds.Find("music_mission").GetComponent<AudioSource>();
        Assert.True(menu.isPlaying);
        Assert.False(mission.isPlaying);
        Player.Frame();
        Assert.True(mission.isPlaying);
        Assert.True(menu == null);

        // The frame checks sample music volume mid fade, at 0 while the stinger plays, and back at
        // the settings music volume afterwards.
        app.PlayStinger("stinger_mission_complete", 0.5f, 0.5f, 0.5f);
        Player.Run(8);
        Assert.InRange(SoundManager.Instance.VolumeMusic, 0.3f, 0.7f);
        Player.Run(10);
        Assert.True(sounds.Find("stinger_mission_complete").GetComponent<AudioSource>().isPlaying);
        Assert.Equal(0f, SoundManager.Instance.VolumeMusic);
        Player.Run(40);
        Assert.Equal(main.RobocopSettings.MusicVolume, SoundManager.Instance.VolumeMusic);

        // After StopMusic and one frame, the current track's sound object is gone.
        app.StopMusic();
        Player.Frame();
        Assert.Null(sounds.Find("music_mission"));
    }

    [Fact]
    public void NetworkChoicesFollowTheDevicesReachability()
    {
        Main main = StartGame();
        App app = App.Instance;

        // Reachability changes show up late: 2 frames after losing the network the app still
        // reports LAN, and it reports NotReachable only after the third.
        Assert.Equal(NetworkReachability.ReachableViaLocalAreaNetwork, app.GetNetworkReachability());
        Application.internetReachability = NetworkReachability.NotReachable;
        Player.Run(2);
        Assert.Equal(NetworkReachability.ReachableViaLocalAreaNetwork, app.GetNetworkReachability());
        Player.Run(1);
        Assert.Equal(NetworkReachability.NotReachable, app.GetNetworkReachability());
        // Offline, the more-games and video requests each show a no-internet InfoPopup instead of
        // launching.
        app.GetMoreGames();
        app.WatchVideo(new CVAPlacementData());
        Assert.Equal(2, Object.FindObjectsOfType<InfoPopup>().Length);
        Assert.Contains("There is no internet connection.", string.Join("|", System.Array.ConvertAll(Object.FindObjectsOfType<UILabel>(), l => l.text)));

        // Back online and 3 frames later, each request reaches its store or ads call, checked
        // through the log.
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Player.Run(3);
        app.GetMoreGames();
        app.GetFreeGold();
        app.WatchVideo(new CVAPlacementData());
        Player.Run(2);
        Assert.Contains("[Store] Launch get more games.", Log);
        Assert.Contains("[Ads] Offer wall.", Log);
        Assert.Contains("[Ads] PlayHaven request cancelled.", Log);
        Assert.Contains("[Ads] Video: videoads", Log);
    }

    [Fact]
    public void ForcedUpdateQuitsOffersOncePerBootOrStaysQuiet()
    {
        Main main = StartGame();
        // With no newer version in the settings, the check has nothing to prompt and returns
        // false.
        Assert.False(Boot.CheckForcedUpdate(null));

        // A newer latest_version gives an optional update. The popup has no close button and two
        // buttons: the first opens the update link and the second runs the continue callback. The
        // next check returns false, so the offer shows once per boot.
        SetSetting(main, "latest_version", "1.3.0");
        bool continued = false;
        Assert.True(Boot.CheckForcedUpdate(() => continued = true));
        InfoPopup offer = Object.FindObjectOfType<InfoPopup>();
        Assert.False(offer.closeButtonEnabled);
        UIMainButton[] buttons = offer.GetComponentsInChildren<UIMainButton>();
        Assert.Equal(2, buttons.Length);
        UICamera.Notify(buttons[0].gameObject, "OnClick", null);
        Assert.Contains("OpenURL: http://127.0.0.1/update", Log);
        UICamera.Notify(buttons[1].gameObject, "OnClick", null);
        Assert.True(continued);
        Assert.False(Boot.CheckForcedUpdate(null));

        // A min_version above the running one forces the update even after the earlier offer, and
        // the popup has a single button with no way to continue.
        SetSetting(main, "min_version", "2.0.0");
        Assert.True(Boot.CheckForcedUpdate(null));
        Player.Frame();
        Assert.Single(Object.FindObjectOfType<InfoPopup>().GetComponentsInChildren<UIMainButton>());
    }

    [Fact]
    public void GoingToAMissionChargesEnergyOncePlaysNewCutscenesThenLoadsIt()
    {
        Main main = StartGame();
        MissionData mission = main.Data.missions["m01"];
        var started = new List<MissionData>();
        main.Events.onMissionStarted += started.Add;

        // One energy is not enough for this Hard mission, so the not-enough-energy popup opens.
        main.PlayerInfo.stats.energy = 1;
        main.AppGame.TryGoToGameLevel(mission, Mission.Difficulty.Hard);
        Assert.NotNull(Object.FindObjectOfType<NotEnoughEnergyPopup>());

        main.PlayerInfo.stats.energy = 10;
        main.PlayerInfo.missions.GetCutscenesShown().Add("intro_a");
        // Two calls in a row charge once, taking 10 to 8. Because intro_a is marked seen, the
        // unseen intro_b plays, and touch input is off while it runs.
        main.AppGame.TryGoToGameLevel(mission, Mission.Difficulty.Hard);
        main.AppGame.TryGoToGameLevel(mission, Mission.Difficulty.Hard);
        Assert.Equal(8, main.PlayerInfo.stats.energy);
        Assert.False(main.Nui.uiCamera.useTouch);
        Assert.Equal("intro_b", Object.FindObjectOfType<CutsceneScreen>().playing);

        // After the cutscene and the load, touch is back and onMissionStarted has fired once. The
        // download cache is paused, the HUD is built and intro_b is saved as shown.
        Player.Run(35);
        Assert.Equal("Mission01", Application.loadedLevelName);
        Assert.True(main.AppGame.isGameScene);
        Assert.True(main.Nui.uiCamera.useTouch);
        Assert.Equal(new[] { mission }, started);
        Assert.Equal(Mission.Difficulty.Hard, main.AppGame.lastDifficulty);
        Assert.True(CacheManager.Instance.IsDownloadPaused);
        Assert.NotNull(main.Nui.hud);
        Assert.Contains("intro_b", PlayerInfo.Load().missions.GetCutscenesShown());

        // A Killed exit stores a reward for the mission, while a Quit exit clears it.
        main.Events.onMissionFinished(Mission.ExitReason.Killed, mission, Mission.Difficulty.Hard);
        Assert.Equal(Mission.ExitReason.Killed, main.AppGame.lastMissionReward.reason);
        main.Events.onMissionFinished(Mission.ExitReason.Quit, mission, Mission.Difficulty.Hard);
        Assert.Null(main.AppGame.lastMissionReward);

        main.AppGame.GoToHome();
        Assert.Equal("Home", Application.loadedLevelName);
        Assert.False(main.AppGame.isGameScene);
        Player.Frame();
        Assert.True(main.Nui.hud == null && main.Nui.screen == null);
        // Going to the level twice in a row still leaves a single HUD.
        main.AppGame.GoToGameLevel(mission);
        main.AppGame.GoToGameLevel(mission);
        Player.Frame();
        Assert.Single(Object.FindObjectsOfType<HudScreen>());
        main.AppGame.GoToHome();

        // An event mission opens an EventScreen for that mission rather than loading its level.
        main.AppGame.TryGoToGameLevel(main.Data.missions["e01"], Mission.Difficulty.Normal);
        Assert.Equal(main.Data.missions["e01"], Object.FindObjectOfType<EventScreen>().mission);
    }

    [Fact]
    public void PveMissionsCostFury()
    {
        Main main = StartGame();
        MissionData pve = main.Data.missions["pve01"];
        main.PlayerInfo.stats.furyEnergy = 0.5f;
        // Half a fury point is not enough. With 2.5 the arena costs 1, leaving 1.5, and Arena01
        // loads.
        main.AppGame.TryGoToGameLevelForPVE(pve, Mission.Difficulty.Normal);
        Assert.NotNull(Object.FindObjectOfType<NotEnoughFuryEnergyPopup>());

        main.PlayerInfo.stats.furyEnergy = 2.5f;
        main.AppGame.TryGoToGameLevelForPVE(pve, Mission.Difficulty.Normal);
        Assert.Equal(1.5f, main.PlayerInfo.stats.furyEnergy);
        Assert.Equal("Arena01", Application.loadedLevelName);
    }

    [Fact]
    public void LoadingWindowShowsProgressThenFadesOutOnTap()
    {
        Main main = StartGame();
        LoadingWindow loading = LoadingWindow.Open();
        loading.Init("Mission01");
        Assert.Equal(NUIWindow.DepthOrderPriority.Overlay, loading.GetDepthOrderPriority());
        Assert.True(loading.IsFullScreenOverlap());

        // Progress 0.25 gives the bar an x scale of 320.
        loading.SetProgress(0.25f);
        Assert.Equal(320f, loading.transform.Find("Left/LoadingBar").localScale.x);
        loading.StartInputWaiting();
        UILabel info = loading.transform.Find("Center/InfoLabel").GetComponent<UILabel>();
        Assert.Equal("Touch to continue", info.text);
        GameObject block = loading.transform.Find("Center/InputBlock").gameObject;
        // A press right after input waiting starts is ignored and the window stays. After 5 frames
        // a press closes it, raises onLoadingClosed and starts the fader, and after 50 more frames
        // the window is destroyed.
        UICamera.Notify(block, "OnPress", true);
        Assert.False(loading == null);

        bool closed = false;
        loading.onLoadingClosed += () => closed = true;
        Player.Run(5);
        UICamera.Notify(block, "OnPress", true);
        Assert.True(closed);
        Assert.True(main.Nui.fader.IsFadingOut());
        Player.Run(50);
        Assert.True(loading == null);
    }
}
