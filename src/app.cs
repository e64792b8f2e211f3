/*
 * Keeps one persistent App component alive across scenes and connects application-level events to
 * the game. It creates Main, and on suspend and resume it logs analytics sessions, clears
 * notifications, saves player data and may show a pause popup. It also routes requests for more
 * games, the offer wall and rewarded videos, showing a localized popup when the network or a video
 * is unavailable. For music, PlayMusic queues spawned sound instances and Update advances the
 * queue, while PlayStinger fades the music out, plays a one-off effect and fades it back in.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using Zenmetor.SoundManager;
using Zenmetor.Plugins.AAds;

public class App : MonoBehaviour
{
    static App _instance = null;

    bool _suspended = false;
    float _appStartTime;
    float _gameStartTime;

    bool _flushCachedAnalytics = false;
    CountdownTimer _flushTimer;

    static bool _playHavenGameLaunch = false;
    public static bool FirstGameLaunch = false;
    public static bool NoNetworkWarningWasShown = false;
    private bool _tapjoyInterfaceOpened = false;
    private bool _facebookLoginCompleted = false;

    private UnityEngine.NetworkReachability _cachedNetworkReachability = NetworkReachability.NotReachable;
    private int _updatesTillNetworkReachabilityUpdate = 0;

    public static bool Exists()
    {
        return _instance != null;
    }

    /// <summary>
    /// Lazily creates a GameObject named App that carries this component and keeps it across scene
    /// loads; OnDestroy clears _instance, so a later access creates a new one.
    /// </summary>
    public static App Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("App");
                _instance = go.AddComponent<App>();
                DontDestroyOnLoad(go);
            }
            return _instance;
        }
    }

    /// <summary>
    /// Creates Main, which sets the game's subsystems going.
    /// </summary>
    public void Create()
    {
        // The Main.Exists guard means repeated calls add at most one Main object.
        if (!Main.Exists)
        {
            new GameObject("Main").AddComponent<Main>();
        }
    }

    public NetworkReachability GetNetworkReachability()
    {

        // Application.internetReachability is queried at most once per three Updates: the counter
        // is set to 3 here and Update counts it down, so calls in the frames between return the
        // cached value.
        if(_updatesTillNetworkReachabilityUpdate <= 0)
        {
            _cachedNetworkReachability = Application.internetReachability;
            _updatesTillNetworkReachabilityUpdate = 3;
        }

        return _cachedNetworkReachability;

    }

    public bool CanShowPlayHaven()
    {
        return false;
    }

    CVAPlacementData _currentCVAPlacement;

    void Awake()
    {
        _appStartTime = Time.time;
        _gameStartTime = Time.time;
    }    


    void OnSocialAuthentication(bool success)
    {
        Debug.Log("Social authentication: " + success);
    }

    /// <summary>
    /// Toggles instead of reading a pause flag, so calls must come in suspend and resume pairs; the
    /// first call after launch counts as a suspend. Notifications are cleared in both directions.
    /// </summary>
    void OnApplicationPause()
    {
        _suspended = !_suspended;

        ClearNotifications();

        if (_suspended)
        {
            GameAnalytics.LogSessionStop();
            OnSuspend();
        }
        else
        {
            // Game time is measured from the latest resume.
            _gameStartTime = Time.time;
            GameAnalytics.LogSessionStart();
            OnRestore();
        }
    }

    public void ReceivedLowMemoryWarning(string message)
    {
        HdDebug.Log("RECEIVED LOW MEMORY WARNING!");
        Resources.UnloadUnusedAssets();
    }


    void Update()
    {
        if (_updatesTillNetworkReachabilityUpdate > 0)
        {
            _updatesTillNetworkReachabilityUpdate--;
        }

        if (_flushCachedAnalytics && !_flushTimer.IsRunning())
        {
        }

        UpdateMusic();
    }

    IEnumerator SendPushTokenWhenCreateSingleton()
    {
        while (!Main.Exists)
        {
            yield return new WaitForSeconds(2f);
        }
    }

    /// <summary>
    /// Moves the time forward one second at a time until the key is free, because
    /// SortedDictionary.Add throws on duplicate keys; e.g. with t and t+1s taken, val is stored at
    /// t+2s.
    /// </summary>
    private void SafeSchedule<T>(SortedDictionary<DateTime, T> schedule, DateTime dateTime, T val)
    {
        while (schedule.ContainsKey(dateTime))
        {
            dateTime = dateTime.AddSeconds(1);
        }
        schedule.Add(dateTime, val);
    }

    void ScheduleLocalNotifications()
    {
    }

    private void OnSuspend()
    {
        UnityEngine.Debug.Log("App::OnSuspend");
        ScheduleLocalNotifications();

        if (Main.Exists)
        {
            // The session counter advances on every suspend, but player data is saved here only
            // outside the game scene.
            Main.Instance.PlayerInfo.statistics.globalStatistics.sessionId++;
            if(!Main.Instance.AppGame.isGameScene)
            {
                Main.Instance.PlayerInfo.Save();
            }

            Main.Instance.Events.onAppSuspended.Invoke();
        }
    }

    private void OnRestore()
    {
        UnityEngine.Debug.Log("App::Restore");

        if (!Main.Exists)
        {
            return;
        }

        // The pause popup appears only for a started, uncompleted mission outside the tutorial
        // whose time is not already paused.
        if (!Tutorial.IsRunning() && Scene.Exists() && Scene.inst.IsGameStarted && Scene.Mission != null && !Scene.Mission.IsCompleted && !TimeControl.IsPaused())
        {
            Main.Instance.Nui.ShowPausePopup();
        }

        // Cleared on each resume so the no-network warning can be shown again.
        NoNetworkWarningWasShown = false;
        if (!_tapjoyInterfaceOpened)
        {
            _playHavenGameLaunch = false;
        }
        App.PlayHavenGameLaunch = false;
    }

    private static void ClearNotifications()
    {
        ANotificationManager.ClearActiveNotifications();
        ANotificationManager.ClearScheduledNotifications();
    }

    void OnDestroy()
    {
        _instance = null;
        if (QualitySetter.PlayHavenEnabled)
        {
            Zenmetor.PlayHavenInterface.Destroy();
        }
    }

    public void GetMoreGames()
    {
        // Uses the cached reachability, which can be up to three frames old.
        if(GetNetworkReachability() == NetworkReachability.NotReachable)
        {
            var popup = InfoPopup.Open();
            popup.Init(Singleton<HdLocalizationManager>.Instance.Localize("network_error"), Singleton<HdLocalizationManager>.Instance.Localize("loc_message_network_required"));
            popup.AddButton(Singleton<HdLocalizationManager>.Instance.Localize("generic_ok"));
        }
        else
        {
            PluginUtils.ShowPlacement("more_games");
        }
    }

    public void GetFreeGold()
    {
        Advertising.LaunchOfferWall();
        // Recorded so that OnRestore can tell the offer wall was opened.
        _tapjoyInterfaceOpened = true;
    }

    public void WatchVideo(CVAPlacementData cvaPlacement)
    {
        // Reachability is checked before video availability, so without a network the video popup
        // is never shown.
        if (!Singleton<InternetReachability>.Instance.Reachable)
        {
            Main.Instance.ShowNetworkPopup(Singleton<HdLocalizationManager>.Instance.Localize("network_error"), Singleton<HdLocalizationManager>.Instance.Localize("popupNoInternetConnectionText"));
        }
        else if (Singleton<PluginManager>.Instance.VideoAds.IsAdColonyVideoAvailableByZone(PluginVideoAds.AdColonyZoneID_CVA_Gold))
        {
            Zenmetor.PlayHavenInterface.CancelCurrentContentRequest();
            Singleton<PluginManager>.Instance.VideoAds.ShowAdColonyVideoAvailableByZone( PluginVideoAds.AdColonyZoneID_CVA_Gold, true);
            // The placement is stored only when a video is actually shown.
            _currentCVAPlacement = cvaPlacement;
        }
        else
        {
            var popup = InfoPopup.Open();
            popup.Init(Singleton<HdLocalizationManager>.Instance.Localize("loc_video_ads"), Singleton<HdLocalizationManager>.Instance.Localize("loc_video_ads_message"));
            popup.AddButton(Singleton<HdLocalizationManager>.Instance.Localize("generic_ok"));
        }
    }

    public static bool PlayHavenGameLaunch
    {
        get
        {
            return _playHavenGameLaunch;
        }

        set
        {
            _playHavenGameLaunch = value;
        }
    }

    public bool FlushCachedAnalytics
    {
        get { return _flushCachedAnalytics; }
        set
        {
            if (value)
            {
                // A new 0.5 s timer is made each time the flag is set to true; Update reads the
                // timer only while the flag is true, so it is not null there.
                _flushTimer = new CountdownTimer(0.5f);
            }
            else
            {
                _flushTimer = null;
            }

            _flushCachedAnalytics = value;
        }
    }

    #region Music and Sound Management

    /// <summary>
    /// The head of the queue is the track that plays, and later entries wait their turn.
    /// </summary>
    Queue<ISoundEffectInstance> _musicQueue = new Queue<ISoundEffectInstance>();

    void UpdateMusic()
    {
        // Advances at most one track per frame: the playing head is stopped, disposed and dropped,
        // then the next one starts. With three entries queued, the last one starts two frames
        // later.
        if(_musicQueue.Count > 1)
        {
            _musicQueue.Peek().Stop();
            _musicQueue.Peek().Dispose();
            _musicQueue.Dequeue();
            _musicQueue.Peek().Play();
        }
    }

    class StingerData
    {
        public string soundEffectName;
        public float soundDuration;
        public float musicFadeOutDuration;
        public float musicFadeInDuration;

        public StingerData(string _soundEffectName, float _soundDuration, float _musicFadeOutDuration, float _musicFadeInDuration)
        {
            soundEffectName = _soundEffectName;
            soundDuration = _soundDuration;
            musicFadeOutDuration = _musicFadeOutDuration;
            musicFadeInDuration = _musicFadeInDuration;
        }
    }

    /// <summary>
    /// Runs in three timed phases on TimeControl.realTime, stepping once per frame: fade the music
    /// out, play the effect with the music silenced, then fade the music back in to the configured
    /// volume. If the effect is not found, the music volume is left unchanged.
    /// </summary>
    IEnumerator UpdateStinger(StingerData stingerData)
    {
        var soundEffect = SoundManager.Instance.GetEffect(stingerData.soundEffectName);
        if (soundEffect == null)
            yield break;

        var delayToFinish = new WaitForEndOfFrame();

        float timeBegin = TimeControl.realTime;
        // A zero duration skips its loop because 0 < 0 is false, so the divisions never see zero;
        // each loop also ends early once Main no longer exists.
        while (Main.Exists && TimeControl.realTime - timeBegin < stingerData.musicFadeOutDuration)
        {
            // Linear fade: with a 2 s fade-out, 0.5 s in gives a factor of 1 - 0.25 = 0.75 of the
            // configured music volume.
            float fadeFactor = 1.0f - Mathf.Clamp01((TimeControl.realTime - timeBegin) / stingerData.musicFadeOutDuration);
            SoundManager.Instance.VolumeMusic = Main.Instance.RobocopSettings.MusicVolume * fadeFactor;
            yield return delayToFinish;
        }


        if (Main.Exists && soundEffect != null)
        {
            SoundManager.Instance.VolumeMusic = 0f;
            soundEffect.Play();
        }

        timeBegin = TimeControl.realTime;
        while (Main.Exists && TimeControl.realTime - timeBegin < stingerData.soundDuration)
        {
            yield return delayToFinish;
        }

        if (Main.Exists && soundEffect != null)
        {
            // The effect is disposed once soundDuration has passed; the music volume is still 0 at
            // this point.
            soundEffect.Dispose();
        }

        timeBegin = TimeControl.realTime;
        while (Main.Exists && TimeControl.realTime - timeBegin < stingerData.musicFadeInDuration)
        {
            float fadeFactor = Mathf.Clamp01((TimeControl.realTime - timeBegin) / stingerData.musicFadeInDuration);
            SoundManager.Instance.VolumeMusic = Main.Instance.RobocopSettings.MusicVolume * fadeFactor;
            yield return delayToFinish;
        }

        if (Main.Exists)
        {
            // Restores the exact configured volume, since the last fade-in frame may stop short of
            // a factor of 1.
            SoundManager.Instance.VolumeMusic = Main.Instance.RobocopSettings.MusicVolume;
        }

        yield break;
    }

    public void StopMusic()
    {
        // Stops and disposes every queued instance, leaving the queue empty so the next PlayMusic
        // starts at once.
        while (_musicQueue.Count > 0)
        {
            _musicQueue.Peek().Stop();
            _musicQueue.Peek().Dispose();
            _musicQueue.Dequeue();
        }
    }

    public void PlayMusic(string soundEffectName)
    {
        // The effect is disposed when the using block ends; only its spawned instance is kept in
        // the queue.
        using (var soundEffect = SoundManager.Instance.GetEffect(soundEffectName))
        {
            if (soundEffect != null)
            {
                var instance = soundEffect.SpawnInstance();
                _musicQueue.Enqueue(instance);

            // Playback starts here only when the queue was empty; otherwise UpdateMusic switches
            // to the new instance on a later frame.
            if(_musicQueue.Count == 1)
            {
                    _musicQueue.Peek().Play();
            }
            }
        }
    }

    public void PlayStinger(string soundEffectName, float soundDuration, float musicFadeOutDuration, float musicFadeInDuration)
    {
        // The coroutine runs on this persistent App object, so a stinger keeps going across scene
        // loads.
        StartCoroutine(UpdateStinger(new StingerData(soundEffectName, soundDuration, musicFadeOutDuration, musicFadeInDuration)));
    }

    #endregion
}
