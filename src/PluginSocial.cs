/*
 * Handles Game Center sign-in and achievement reporting, and does nothing unless the plugin is
 * enabled and running on an iPhone player. Initialize turns on the default completion banner and
 * starts authentication. A successful sign-in loads the achievements only to log how many came
 * back. ReportAchievement marks an achievement complete by sending progress 100, and
 * ReportAchievementProgress passes progress to Social.ReportProgress and logs whether it worked.
 */
using UnityEngine;

using System;
using System.Xml;


/// <summary>
/// Plugin to handle Game Center authentication and achievements.
/// </summary>
public class PluginSocial : PluginBase 
{ 
   public PluginSocial() : base(DebugLog.Type.Message, "Social")
   {
   }

   ~PluginSocial()
   {
   }
  
   public override void Parse(XmlNode node)
   { 
      base.Parse(node);
   }

   public override void Initialize()
   {
      if (!Enabled || Application.platform != RuntimePlatform.IPhonePlayer)
      {
         return;
      }
      
      UnityEngine.SocialPlatforms.GameCenter.GameCenterPlatform.ShowDefaultAchievementCompletionBanner (true);
      Social.localUser.Authenticate (ProcessAuthentication);
   }


   public override void DebugPrint()
   {
      if (!Enabled || Application.platform != RuntimePlatform.IPhonePlayer)
      {
          return;
      }
   }

   public void ReportAchievement(string achievementId)
   {
      if (!Enabled || Application.platform != RuntimePlatform.IPhonePlayer)
      {
         return;
      }
      
      // Social.ReportProgress takes a percentage, so 100.0 reports the achievement as complete.
      ReportAchievementProgress(achievementId, 100.0f);
   }
   
   public void ReportAchievementProgress(string achievementId, float progress)
   {
      if (!Enabled || Application.platform != RuntimePlatform.IPhonePlayer)
      {
            return;
      }
            
      // The callback runs after the report finishes; it only logs the result, so a failure is
      // neither retried nor reported to the caller.
      Social.ReportProgress(achievementId, progress, (result) => 
      {
         if (result)
         {
             Debug.Log("Successfully reported achievement progress");
         }
         else
         {
            Debug.Log("Failed to report achievement");
         }
      });
   }

   
   // Handle successful authentication
   void ProcessAuthentication (bool success) {

      // Callbacks check the platform guard again because they run apart from Initialize.
      if (!Enabled || Application.platform != RuntimePlatform.IPhonePlayer)
      {
         return;
      }
      
      if (success) {
         Debug.Log ("Authenticated, checking achievements");

         // Request loaded achievements, and register a callback to process them
         Social.LoadAchievements (ProcessLoadedAchievements);
      }
      else
         Debug.Log ("Failed to authenticate");
   }

   // This function gets called when the LoadAchievement call completes
   void ProcessLoadedAchievements (UnityEngine.SocialPlatforms.IAchievement[] achievements) {
      
      if (!Enabled || Application.platform != RuntimePlatform.IPhonePlayer)
      {
         return;
      }
      
      if (achievements.Length == 0)
         Debug.Log ("Error: no achievements found");
      else
         Debug.Log ("Got " + achievements.Length + " achievements");
   }
}
