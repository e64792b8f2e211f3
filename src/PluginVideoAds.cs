/*
 * Shows rewarded video ads and turns each reward into either a callback or hard currency with a
 * popup. Zone id constants are translated through AD_ID_MAP into the ad ids the video service
 * expects. Initialize subscribes to video start and finish to pause and resume sound.
 * mDefaultHCReward, set on each show, decides in OnReward whether the reward is credited as hard
 * currency or passed to OnAndroidVideoFinished. Rewards arrive through the public OnVideoAdsReward
 * entry.
 */
using System;

using System.Xml;

using Zenmetor;

using ZenmetorAAds = Zenmetor.Plugins.AAds;

/// <summary>
/// Gets us repeatable HCs by showing video ads.
/// </summary>
public class PluginVideoAds : PluginBase
{   
   public delegate void VideoFinishedDelegate(bool ad_shown);
   /// <summary>
   /// Invoked with true when a reward arrives for a show that did not ask for the default
   /// hard-currency reward.
   /// </summary>
   public VideoFinishedDelegate OnAndroidVideoFinished;
   
   // Constants - zone ids.
   public static string AdColonyZoneID_MoreApps = "ADCOLONY_ZONE_ID_MORE_APPS";
   
   public static string AdColonyZoneID_CVA_EMP = "ADCOLONY_ZONE_ID_CVA_EMP";
   public static string AdColonyZoneID_CVA_Rocket = "ADCOLONY_ZONE_ID_CVA_ROCKET";
   public static string AdColonyZoneID_CVA_Grenade = "ADCOLONY_ZONE_ID_CVA_GRENADE";
   public static string AdColonyZoneID_CVA_MedKit = "ADCOLONY_ZONE_ID_CVA_MEDKIT";
   public static string AdColonyZoneID_CVA_SmallEnergy = "ADCOLONY_ZONE_ID_CVA_SMALL_ENERGY";
   public static string AdColonyZoneID_CVA_LargeEnergy = "ADCOLONY_ZONE_ID_CVA_LARGE_ENERGY";
   public static string AdColonyZoneID_CVA_LTMReduction = "ADCOLONY_ZONE_ID_CVA_LTM_REDUCTION";
   public static string AdColonyZoneID_CVA_WeaponUpgradeReduction = "ADCOLONY_ZONE_ID_CVA_WEAPON_UPGRADE_REDUCTION";
   public static string AdColonyZoneID_CVA_HardCurrency = "ADCOLONY_ZONE_ID_CVA_HARD_CURRENCY";
   public static string AdColonyZoneID_CVA_SoftCurrency = "ADCOLONY_ZONE_ID_CVA_SOFT_CURRENCY";
   public static string AdColonyZoneID_CVA_ThirdCurrency = "ADCOLONY_ZONE_ID_CVA_THIRD_CURRENCY";
   public static string AdColonyZoneID_CVA_Gold = "ADCOLONY_ZONE_ID_CVA_GOLD";

   /// <summary>
   /// Each row pairs a zone constant with the ad id sent to the service. MoreApps has no row, so it
   /// passes through unchanged and logs an error.
   /// </summary>
   private static string[,] AD_ID_MAP = {
      {AdColonyZoneID_CVA_EMP, "cva_1"},
      {AdColonyZoneID_CVA_Rocket, "cva_2"},
      {AdColonyZoneID_CVA_Grenade, "cva_3"},
      {AdColonyZoneID_CVA_MedKit, "cva_4"},
      {AdColonyZoneID_CVA_SmallEnergy, "cva_5"},
      {AdColonyZoneID_CVA_LargeEnergy, "cva_6"},
      {AdColonyZoneID_CVA_LTMReduction, "cva_7"},
      {AdColonyZoneID_CVA_WeaponUpgradeReduction, "cva_8"},
      {AdColonyZoneID_CVA_HardCurrency, "cva_9"},
      {AdColonyZoneID_CVA_SoftCurrency, "cva_10"},
      {AdColonyZoneID_CVA_ThirdCurrency, "cva_11"},
      {AdColonyZoneID_CVA_Gold, "videoads"}};

   public PluginVideoAds()
      : base(DebugLog.Type.Advertizing, "VideoAds")
   {
      mAdColonyAppVersion = null;
      mAdColonyAppId = null;
      mAdColonyZoneId = null;
      mFlurryAdsAppId = null;
      mFlurryAdsSpaceName = null;
      mShowingVideo = false;
   }

   ~PluginVideoAds()
   {
   }
  
   public override void Parse(XmlNode node)
   { 
      base.Parse(node);
   }

    public override void Initialize()
    {
        if (!this.Enabled)
        {
            return;
        }

        ZenmetorAAds.VideoAds.onVideoStarted += OnVideoStarted;
        ZenmetorAAds.VideoAds.onVideoFinished += OnVideoFinished;

        AddMessage(string.Format("Initialized."));
    }

    /// <summary>
    /// This path always uses the default hard-currency reward and, unlike the zone path, does not
    /// add to the ad count.
    /// </summary>
    public bool ShowVideo()
    {
        if (!Enabled)
        {
            return false;
        }

        ZenmetorAAds.VideoAds.Show();
        AddMessage(string.Format("Showing video."));
        mDefaultHCReward = true;
        return true;
    }
    
    /// <summary>
    /// Linear search over the map rows; AdColonyZoneID_CVA_Gold becomes "videoads". An unknown zone
    /// is still shown using its own id after the error is logged. Enabled is not checked here.
    /// </summary>
    public void ShowAdColonyVideoAvailableByZone(string zone_id, bool defaultHCReward = false)
    {        
        string adId = zone_id;
        for (int i = 0; i < AD_ID_MAP.GetLength(0); i++)
        {
            if (zone_id == AD_ID_MAP[i, 0])
            {
                adId = AD_ID_MAP[i, 1];
                break;
            }
        }
        if (adId == zone_id)
        {
            UnityEngine.Debug.LogError("ShowAdColonyVideoAvailableByZone couldn't find: "+zone_id);
        }
        
        ZenmetorAAds.VideoAds.Show(adId);
        // The flag defaults to false, so zone shows send the reward to the callback unless the
        // caller asks for hard currency.
        mDefaultHCReward = defaultHCReward;
        Main.Instance.PlayerInfo.statistics.globalStatistics.AddAdCountByType("video", 1);
    }

    public bool IsAdColonyVideoAvailableByZone(string zone_id)
    {
        return true;
    }

    public int GetExpectedReward()
    {
        if (!Enabled)
        {
            return 0;
        }

        return 0;
    }

    public override void DebugPrint()
    {
        if (!Enabled)
        {
            return;
        }
    }

    // Private methods
    private void OnReward(uint reward)
    {
        if (!mDefaultHCReward)
        {
            if (OnAndroidVideoFinished != null)
                OnAndroidVideoFinished(true);
        }
        else
        {
            // Rewards above 3 are replaced by 1, not capped at 3: 2 stays 2, 3 stays 3, 5 becomes
            // 1.
            reward = reward <= 3 ? reward : 1;
            Main.Instance.PlayerInfo.stats.EarnMoney("hard", (int)reward, "VideoAds", "Reward");
            
            AddMessage(string.Format("Received reward: {0} HC.", reward));
            InfoPopup popup = InfoPopup.Open();
            popup.Init(
                Singleton<HdLocalizationManager>.Instance.Localize("Reward"),
                Singleton<HdLocalizationManager>.Instance.LocalizeFormat("You have received {0}!", UIUtil.FormatHcCurrencyString((int)reward)));
            popup.AddButton(Singleton<HdLocalizationManager>.Instance.Localize("Ok"));
            
            GameAnalytics.LogAdConversion("AdColony","HC");
        }
    }

    private void OnPopupOk(object userData)
    {
    }

    private void OnVideoStarted()
    {
        this.DisableSounds();
    }

   private void OnVideoFinished()
   {
      mShowingVideo = false;
      // Resumes the sound paused by OnVideoStarted, with the same 0.25 argument.
      this.EnableSounds();
   }

   private void OnAdColonyVideoStarted()
   {
      this.DisableSounds();
   }

   private void OnAdColonyVideoFinished(bool adShown)
   {
      mShowingVideo = false;
      this.EnableSounds();
   }

   private void DisableSounds()
   {
      // Pause the sounds.
      Zenmetor.SoundManager.SoundManager.Instance.PauseSoundSystem(0.25f);
   }

   private void EnableSounds()
   {
      // Unpause the sounds.
      Zenmetor.SoundManager.SoundManager.Instance.ResumeSoundSystem(0.25f);
   }

   // External access
   public void OnVideoAdsReward(uint amount)
   {
       // Forwards to OnReward, which routes the reward by the flag set at the most recent show.
       OnReward(amount);
   }

   // Members
   private string mAdColonyAppVersion;
   private string mAdColonyAppId;
   private string mAdColonyZoneId;
   
   private string mFlurryAdsAppId;
   private string mFlurryAdsSpaceName;
   
   private bool mShowingVideo;
   private bool mSoundsDisabled = false;
   private float mVolumeMusic;
   private float mVolumeSounds;
   private bool mDefaultHCReward;
}
