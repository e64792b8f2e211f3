// Stand-ins for the tracking and rating SDKs (AdX, Appirater, Kontagent, Nanigans) and the device's
// notification manager. Nothing is sent out: each call is logged with what it would track.
using System.Collections.Generic;
using UnityEngine;

namespace Zenmetor.AdX
{
    public static class AdX
    {
        public static void Init(string urlScheme, string clientId, string appleId) { Debug.Log("[AdX] Init " + clientId); }
        public static void TrackSuccessfulPurchase(decimal price, string currency) { Debug.Log(string.Format("[AdX] Purchase {0} {1}", price, currency)); }
        public static void TrackAction(string action) { Debug.Log("[AdX] Action " + action); }
    }
}

namespace Zenmetor.Appirater
{
    public static class Appirater
    {
        public static void SetSettings(double daysUntilPrompt, int usesUntilPrompt, int significantEventsUntilPrompt, double timeBeforeReminding, string url)
        {
            Debug.Log("[Appirater] Settings " + url);
        }
        public static void SetStrings(string title, string message, string yes, string no, string later) { Debug.Log("[Appirater] Strings " + title); }
        public static void SetReady() { Debug.Log("[Appirater] Ready"); }
        public static void EnteredForeground() { Debug.Log("[Appirater] Foreground"); }
        public static void RateApp() { Debug.Log("[Appirater] Rate"); }
        public static void UserDidSignificantEvent() { Debug.Log("[Appirater] Significant event"); }
    }
}

namespace Zenmetor.Kontagent
{
    public static class Kontagent
    {
        public static void StartSession(string projectKey) { Debug.Log("[Kontagent] Session " + projectKey); }
        public static void RevenueTracking(int priceInCents) { Debug.Log("[Kontagent] Revenue " + priceInCents); }
        public static void LogEvent(string name, string st1, string st2, string st3, int? level, int? val, Dictionary<string, string> data)
        {
            Debug.Log(string.Format("[Kontagent] Event {0} {1} {2} {3} {4} {5}", name, st1, st2, st3, level, val));
        }
    }
}

namespace Zenmetor
{
    public static class Nanigans
    {
        public static void Init(string facebookId) { Debug.Log("[Nanigans] Init " + facebookId); }
        public static void TrackPurchase(string productId, uint priceInCents) { Debug.Log(string.Format("[Nanigans] Purchase {0} {1}", productId, priceInCents)); }
        public static void TrackTutorialComplete() { Debug.Log("[Nanigans] Tutorial complete"); }
    }
}

public static class ANotificationManager
{
    public static void ClearActiveNotifications() { Debug.Log("[Notifications] Active cleared."); }
    public static void ClearScheduledNotifications() { Debug.Log("[Notifications] Scheduled cleared."); }
}
