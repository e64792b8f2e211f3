/*
 * Static helpers that pass game events to the analytics and ad plugins held by PluginManager. A
 * successful purchase goes to four trackers, and PlayHaven receives the result of every purchase.
 * ShowPlacement drops mission placements while sSuppressMissionPlacement is set.
 */
using System;

public static class PluginUtils
{
    public static void TrackPurchase(string productId,
                                     string transactionId,
                                     string receipt,
                                     PluginIap.Result result)
    {
        PluginManager pluginMgr = Singleton<PluginManager>.Instance;

        if (result == PluginIap.Result.Success)
        {
            pluginMgr.Nanigans.TrackPurchase(productId);
            pluginMgr.Facebook.LogPurchase(productId);
            pluginMgr.AdX.TrackSuccessfulPurchase (productId);
            pluginMgr.Kontagent.RevenueTracking (productId);
        }
        // PlayHaven receives success, cancel and fail results alike.
        pluginMgr.PlayHaven.SendIapTrackingRequest(productId, result);
    }

    public static void TrackTutorialStart()
    {
    }

    public static void TrackTutorialComplete()
    {
        PluginManager pluginMgr = Singleton<PluginManager>.Instance;
        pluginMgr.Nanigans.TrackTutorialComplete();
        pluginMgr.AdX.TrackTutorialComplete();
    }

    public static void ShowPlacement(string placementName)
    {
        PluginManager pluginMgr = Singleton<PluginManager>.Instance;

        // Don't break out during the tutorial unless it is resetting the flag.
        if (sSuppressMissionPlacement)
        {
            // With the flag set, "mission_x" is dropped, "tutorial_end" clears the flag and is
            // still shown, and other names pass through unchanged.
            if (placementName == "tutorial_end")
            {
                sSuppressMissionPlacement = false;
            }
            else if (placementName.StartsWith("mission", StringComparison.Ordinal))
            {
                return;
            }
        }


        pluginMgr.PlayHaven.ShowPlacement(placementName);
    }

    public static void TrackInsufficientFundsHc()
    {
        PluginUtils.ShowPlacement("insufficient_funds_hc");
    }

    public static void TrackMissionFailed()
    {
    }

    public static void TrackMissionCompleted()
    {
    }

    // Members
    private static bool sSuppressMissionPlacement;
}
