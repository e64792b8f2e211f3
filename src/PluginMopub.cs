/*
 * Decides whether an interstitial ad may be shown for a few fixed screen transitions, using a
 * launch count and tutorial end time stored in PlayerPrefs. Initialize subscribes
 * OnTutorialFinished, which stores the end time. SetTutorialState counts launches made outside the
 * tutorial and sets a flag once the configured minutes since that end time have passed.
 * ShowInterstitial asks CanShowInterstitial, maps the type to a zone name and records the show
 * time, which later checks compare against the gap.
 */
using UnityEngine;

using System;
using System.Xml;
using Zenmetor.MoPub;
using ZenmetorMoPub = Zenmetor.MoPub;

/// <summary>
/// Plugin to handle Mopub intersitial ad banners and promos.
/// </summary>
public class PluginMopub : PluginBase 
{ 
   /// <summary>
   /// TypeCount is not a placement; it sizes the per-type prefetch array.
   /// </summary>
   public enum PrefetchType : int
   {
      StoreClose,
      MainScreenToMissions,
      UpgradeScreenToMissions,
      TypeCount
   }

   public PluginMopub() : base(DebugLog.Type.Advertizing, "Mopub")
   {
   }

   ~PluginMopub()
   {
   }
  
   public override void Parse(XmlNode node)
   { 
      base.Parse(node);
      m_itunesAppId = HdXmlUtils.GetString(node, "itunesappid");
   }

   public override void Initialize()
   {
      if (!Enabled)
      {
         return;
      }

      Zenmetor.AsyncOperations.Coroutines.CoroutineStarter coroutineStarter = new Zenmetor.AsyncOperations.Coroutines.CoroutineStarter();
      m_moPubObject = new MoPub_Dummy(coroutineStarter);
      AddMessage(string.Format("Initialized."));
      PrefetchInterstitials();
      Main.Instance.Events.onFinishTutorial += OnTutorialFinished;
   }

   /// <summary>
   /// Returns true only when every gate passes and the type maps to a zone; TypeCount maps to no
   /// zone and returns false without recording a time.
   /// </summary>
   public bool ShowInterstitial(PrefetchType type)
   {
      if (!Enabled || !CanShowInterstitial())
      {
         return false;
      }
      string zone = null;      
      switch(type)
      {
      case PrefetchType.StoreClose:
          zone = "store close";
          break;
      case PrefetchType.MainScreenToMissions:
          zone = "main screen to missions";
          break;
      case PrefetchType.UpgradeScreenToMissions:
          zone = "upgrade screen to mission";
          break;
      }
      if(zone != null)
          Zenmetor.Plugins.AAds.Advertising.ShowInterstitial(zone);
      else return false;
      // The show call reports no finish here, so the time gap counts from the show.
      m_LastShowTime = DateTime.Now;
      return true;
   }

   public override void DebugPrint()
   {
      if (!Enabled)
      {
          return;
      }
   }

   public void SetTutorialState()
   {
      if(!Tutorial.IsRunning())
      {
         // Only launches made outside the tutorial are counted, and the new count is saved at once
         // so it carries into later runs.
         m_launchCount = PlayerPrefs.GetInt(KEY_LAUNCH_COUNT, 0);
         m_launchCount++;
         PlayerPrefs.SetInt(KEY_LAUNCH_COUNT, m_launchCount);
         PlayerPrefs.Save();  

         if(Debug.isDebugBuild) 
         {
             Debug.Log("Launch count: " + m_launchCount);
         }
      }

      string tutorialPassTime = PlayerPrefs.GetString(KEY_TUTORIAL_END_TIME, string.Empty);
      if(!String.IsNullOrEmpty(tutorialPassTime))
      {
         // The stored text comes from DateTime.Now.ToString in OnTutorialFinished, so parsing
         // relies on the same local culture format; this method only ever sets the flag to true,
         // never back.
         DateTime tutorialEndTime = DateTime.Parse(tutorialPassTime);
         if((DateTime.Now - tutorialEndTime).TotalMinutes 
               > Main.Instance.Data.mopubSuppresionData.tutorialtimeGapInMinutes)
         {
            m_timeGapAfterTutorialEnd = true;
         }
      }
   }
      
   private void PrefetchInterstitials()
   {
   }
   
   /// <summary>
   /// When a prefetch completes, the in-progress flag is cleared and the next prefetch is
   /// requested.
   /// </summary>
   private void onFinish(IMoPubInterstitialPrefetch moPubInterstitialPrefetch)
   {
      prefetchInProgress = false;
      PrefetchInterstitials();
   }
   
   /// <summary>
   /// After an ad closes, sound resumes and the gap restarts from the close time; a new prefetch
   /// starts only if none is running.
   /// </summary>
   private void onFinishShow(IMoPubInterstitialShow interstitialShow)
   {
      EnableSounds();
      m_LastShowTime = DateTime.Now;
      if(!prefetchInProgress)
      {
         PrefetchInterstitials();
      }
   }

   private void DisableSounds()
   {
      Zenmetor.SoundManager.SoundManager.Instance.PauseSoundSystem(0.25f);
   }

   private void EnableSounds()
   {
      Zenmetor.SoundManager.SoundManager.Instance.ResumeSoundSystem(0.25f);
   }
   
   /// <summary>
   /// Gates in order: tutorial running, paying player, too few launches, too little time since the
   /// last show, tutorial gap not yet passed; any one blocks. While m_LastShowTime still holds its
   /// default DateTime.MinValue, timediff is very large, so the first show is never held back by
   /// the gap.
   /// </summary>
   private bool CanShowInterstitial()
   {
      bool isTutorialRunning = Tutorial.IsRunning();
      bool isPayer = GameAnalytics.paymentGroup == GameAnalytics.PaymentGroup.Payers;
      TimeSpan timediff = DateTime.Now - m_LastShowTime;
      AddMessage(string.Format("CanShowInterstitial tutorial:{0} payer:{1} launches after tutorial:{2} timediff:{3} gap:{4}  time passed after tutorial {5} ", 
                               isTutorialRunning, isPayer, m_launchCount, timediff.TotalMinutes,  Main.Instance.Data.mopubSuppresionData.timeGapInMinutes, m_timeGapAfterTutorialEnd));
      if(isTutorialRunning)
      {
         return false;
      }
      
      if(isPayer)
      {
         return false;
      }
      
      if(m_launchCount < Main.Instance.Data.mopubSuppresionData.launchCount)
      {
         return false;
      }
      
      if(timediff.TotalMinutes < Main.Instance.Data.mopubSuppresionData.timeGapInMinutes)
      {
         return false;
      }
      
      if(!m_timeGapAfterTutorialEnd)
      {
         return false;
      }

      return true;
   }
   
   private void OnTutorialFinished()
   {
      // Local time in the current culture's format; SetTutorialState parses it back on later
      // launches.
      string time = System.DateTime.Now.ToString();
      PlayerPrefs.SetString(KEY_TUTORIAL_END_TIME, time);
      PlayerPrefs.Save();
   }

   // Members
   private IMoPub m_moPubObject;
   
   private string m_moPubAdUnitId;
   private string m_itunesAppId;
   private DateTime m_LastShowTime;

   private string KEY_LAUNCH_COUNT = "mopub-launch-count";
   private string KEY_TUTORIAL_END_TIME = "mopub_tutoial_end";
   /// <summary>
   /// One slot per PrefetchType, indexed by the enum value.
   /// </summary>
   private IMoPubInterstitialPrefetch[] m_moPubInterstitialPrefetch = new IMoPubInterstitialPrefetch[(int)PrefetchType.TypeCount];
   private bool prefetchInProgress = false;
   private int m_launchCount = 0;
   private bool m_timeGapAfterTutorialEnd = false;
}
