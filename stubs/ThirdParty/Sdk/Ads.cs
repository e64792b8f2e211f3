// Stand-ins for the ad, offer-wall and video SDKs (interstitials, offer walls, videos, MoPub, the
// PlayHaven bridge). Nothing is shown: each call is logged, and no video or offer ever pays out.
using UnityEngine;

namespace Zenmetor.Plugins.AAds
{
    public static class Advertising
    {
        public static void ShowInterstitial(string zone) { Debug.Log("[Ads] Interstitial: " + zone); }
        public static void LaunchOfferWall() { Debug.Log("[Ads] Offer wall."); }
    }

    public static class PlayHaven
    {
        public static void ReportResolution(string productId, int quantity, string resolution)
        {
            Debug.Log(string.Format("[Ads] PlayHaven resolution {0} x{1}: {2}", productId, quantity, resolution));
        }
    }

    // A video starts and finishes at once: there is nothing to watch here.
    public static class VideoAds
    {
        public static event System.Action onVideoStarted;
        public static event System.Action onVideoFinished;

        public static void Show() { Show(null); }

        public static void Show(string adId)
        {
            Debug.Log("[Ads] Video: " + adId);
            if (onVideoStarted != null) onVideoStarted();
            if (onVideoFinished != null) onVideoFinished();
        }
    }

    public static class AAds
    {
        public static class Tapjoy
        {
            public static void GetPoints() { Debug.Log("[Ads] Tapjoy points asked."); }
        }
    }
}

namespace Zenmetor
{
    public static class PlayHavenInterface
    {
        public enum PurchaseResult { Buy, Cancel, Error }

        public static void CancelCurrentContentRequest() { Debug.Log("[Ads] PlayHaven request cancelled."); }
        public static void Destroy() { Debug.Log("[Ads] PlayHaven destroyed."); }
    }
}

namespace Zenmetor.AsyncOperations.Coroutines
{
    public class CoroutineStarter { }
}

namespace Zenmetor.MoPub
{
    public interface IMoPub { }
    public interface IMoPubInterstitialPrefetch { }
    public interface IMoPubInterstitialShow { }

    public class MoPub_Dummy : IMoPub
    {
        public MoPub_Dummy(Zenmetor.AsyncOperations.Coroutines.CoroutineStarter coroutineStarter) { }
    }
}

public static class SponsorPay
{
    public static void QueryRewards() { Debug.Log("[Ads] SponsorPay rewards asked."); }
}

public static class AJavaTools
{
    public static class Properties
    {
        // Not an Android Google Play build.
        public static bool IsBuildGoogle() { return false; }
    }
}
