/*
 * Queues placement requests and shows at most one per Update, either as a more-games screen or as
 * an interstitial with the placement name, and reports IAP results to PlayHaven. ContentRequest
 * appends a name unless it matches the current request or the last queued one. Update takes the
 * front of the queue, shows it and counts an interstitial ad. A pending push-notification URL or
 * content, when set, is dropped on the next Update before any queued placement is handled.
 * Purchases started from PlayHaven look up the matching IAP shop item and buy it, and
 * OnVgpPurchased accepts only a result for the remembered product id.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using Zenmetor;

using ZenmetorAAds = Zenmetor.Plugins.AAds;

/// <summary>
/// Plugin to handle in-game marketing and promotion messages.
/// </summary>
public class PluginPlayHaven : PluginBase
{
    // Constants
    private static readonly string kMoreGamesPlacement = "more_games";


    public PluginPlayHaven()
        : base(DebugLog.Type.Advertizing, "PlayHaven")
    {
        requestList = new List<string>();
        currentRequest = null;
        mInitialized = false;
    }

    ~PluginPlayHaven()
    {
    }
    
    public override void Destroy()
    {
        if (mInitialized)
        {
        }

        base.Destroy();
    }

    public override void Parse(XmlNode node)
    {
        base.Parse(node);
        mTokenKey = HdXmlUtils.GetString(node, "token");
        mSecretKey = HdXmlUtils.GetString(node, "secret");
    }

    public override void Initialize()
    {
        if (!Enabled)
        {
            return;
        }

        HdDebug.Assert(!mInitialized);
        AddMessage(string.Format("Initialized."));
        mInitialized = true;
    }

    public override void Update(float deltaTime)
    {
        if (!Enabled)
        {
            return;
        }

        // Pending push data comes first: the URL branch clears both URL and content, the content
        // branch clears only content, and queued placements wait until both are null.
        if (mDelayedUrl != null)
        {
            // Need to launch a URL while in game. Throw this away and get new content.
            mDelayedUrl = null;
            mDelayedContent = null;
        }
        else if (mDelayedContent != null)
        {
            mDelayedContent = null;
        }
        else if (currentRequest == null && requestList.Count > 0)
        {
            // First in, first out: with a queue of [a, b], a is shown on this frame and b on a
            // later one.
            currentRequest = requestList[0];
            requestList.RemoveAt(0);
            AddMessage(string.Format("Displaying placement: {0}",  currentRequest));

            if (currentRequest == kMoreGamesPlacement)
            {
            }

            if (currentRequest == kMoreGamesPlacement)
            {
                Zenmetor.Plugins.AInAppPurchase.Marketplace.LaunchGetMoreGames();
            }
            else 
            {
                ZenmetorAAds.Advertising.ShowInterstitial(currentRequest);
            }
            
            // The request is cleared right after the show call, so the next queued placement can
            // go out on the following Update.
            currentRequest = null;
            Main.Instance.PlayerInfo.statistics.globalStatistics.AddAdCountByType("interstitial", 1);
        }
    }

    public override void ApplicationEnteredForeground()
    {
        AddMessage("Calling open as entered foreground.");
        if (App.PlayHavenGameLaunch)
        {
            ShowPlacement("game_launch", true);
        }
    }

    /// <summary>
    /// Passing false for checkTutorialRunning lets a placement be queued while the tutorial runs,
    /// as the foreground launch placement does.
    /// </summary>
    public void ShowPlacement(string placementName, bool checkTutorialRunning = true)
    {
        if (!Enabled || (checkTutorialRunning && Tutorial.IsRunning()))
        {
            //don't show
            return;
        }
        
        ContentRequest(placementName);
    }

    public int GetNumberOfNewGames()
    {
        if (!Enabled)
        {
            return 0;
        }
        
        // A missing settings object or a missing badge setting does not stop the method; only an
        // explicit false returns early.
        if (Main.Instance.Settings != null && Main.Instance.Settings.GetBool("more_games_badge") != null &&
            !Main.Instance.Settings.GetBool("more_games_badge").Value)
            return 0;
        int result = 0;
        return result;
    }

    public void SendIapTrackingRequest(string productId, PluginIap.Result result)
    {
        Zenmetor.PlayHavenInterface.PurchaseResult phResult = Zenmetor.PlayHavenInterface.PurchaseResult.Error;
        string phResultString = string.Empty;    

        // Maps the IAP result to PlayHaven's resolution word; an unhandled value asserts and sends
        // an empty string, with Error in the log.
        switch (result)
        {
            case PluginIap.Result.Success:
                phResult = Zenmetor.PlayHavenInterface.PurchaseResult.Buy;
                phResultString = "buy";
                break;
            case PluginIap.Result.Cancel:
                phResult = Zenmetor.PlayHavenInterface.PurchaseResult.Cancel;
                phResultString = "cancel";
                break;
            case PluginIap.Result.Fail:
                phResult = Zenmetor.PlayHavenInterface.PurchaseResult.Error;
                phResultString = "error";
                break;
            default:
                HdDebug.Assert(false, string.Format("Unhandled purchase result {0}.", result));
                break;
        }

        // The quantity is always reported as 1.
        ZenmetorAAds.PlayHaven.ReportResolution(productId, 1, phResultString);

        AddMessage(string.Format("Sent IAP tracking request product id:{0} result:{1}.", productId, phResult));
    }

    public override void DebugPrint()
    {
    }

    public void DebugVgpTest(string productId)
    {
        this.OnVirtualGoodsPurchaseInitiated(productId);
    }

    // Private methods  
    private bool OnPushNotificationContent(string content)
    {
        AddMessage(string.Format("Received push notification content '{0}'.", content));

        // While in game, the content is kept for Update to drop, and false tells the caller not to
        // go ahead with it now.
        if (this.IsInGame())
        {
            // Postpone this.
            mDelayedContent = content;
            return false;
        }

        return true;
    }

    private bool OnPushNotificationUrl(string url)
    {
        AddMessage(string.Format("Received push notification url '{0}'.", url));

        if (this.IsInGame())
        {
            mDelayedUrl = url;
            return false;
        }

        return true;
    }

    private void OnContentDidDismiss(string placement)
    {
        HdDebug.Assert(currentRequest == placement, string.Format("Expected placement {0} but got {1}.", currentRequest, placement));

        if (placement == kMoreGamesPlacement)
        {
        }

        currentRequest = null;
        AddMessage(string.Format("Dismissed placement {0}.", placement));
    }

    private void OnRequestFailedWithError(string placement, string error)
    {
        HdDebug.Assert(currentRequest == placement, string.Format("Expected placement {0} but got {1}.", currentRequest, placement));
        currentRequest = null;
        AddMessage(string.Format("Placement {0} failed with error '{1}'.", placement, error));
    }

    private void OnVirtualGoodsPurchaseInitiated(string productId)
    {
        mVgpItemId = productId;
        AddMessage(string.Format("VGP Purchase Initiated: {0}.", productId));

        // Only support IAPs
        PluginIap iap = Singleton<PluginManager>.Instance.Iap;
        IapItem item = iap.GetItem(productId);

        // An unknown product fails at once through OnVgpPurchased, whose id matches mVgpItemId and
        // so clears it.
        if (item == null)
        {
            AddMessage(string.Format("PlayHaven VGP IAP product ID '{0}' not recognized, cancelled.", productId));
            this.OnVgpPurchased(productId, PluginIap.Result.Fail);
            return;
        }

        foreach (StoreConfigGroupItem groupItem in Main.Instance.ShopData.storeConfig.FindGroupItems("iaps"))
        {
            IAPShopItem iapShopItem = groupItem.item as IAPShopItem;

            if(iapShopItem.productId == productId)
            {
                // Mark this as coming from playhaven.
                iapShopItem.Buy(true);
                break;
            }
        }
    }

    private void OnVgpPurchased(string productId, PluginIap.Result result)
    {
        AddMessage(string.Format("OnVgpPurchased called. Product ID:{0} result:{1}.", productId, result));

        // Ignore if this is not for us.
        if (productId != mVgpItemId)
        {
            return;
        }

        // Clearing the id means a second result for the same product is ignored.
        mVgpItemId = null;

        switch (result)
        {
            case PluginIap.Result.Success:
                break;

            case PluginIap.Result.Cancel:
                break;

            case PluginIap.Result.Fail:
                break;
        }
    }

    private void OnPopupOk(object userData)
    {
    }

    /// <summary>
    /// Duplicates are caught only against the request being shown and the last queued entry; with a
    /// queue of [a, b], a request for a appends a second a.
    /// </summary>
    private void ContentRequest(string content)
    {
        if (content == currentRequest)
        {
            // No point asking for another one as we are already
            // going to show.
            AddMessage(string.Format("Ignoring '{0}' as already being shown.", content));
            return;
        }

        // Check the queue.
        if (requestList.Count > 0)
        {
            string back = requestList[requestList.Count - 1];
            if (content == back)
            {
                // No point asking for another one as we are already
                // waiting to show one.
                AddMessage(string.Format("Ignoring '{0}' as already queued.", content));
                return;
            }
        }

        AddMessage(string.Format("Requesting placement '{0}'...", content));
        requestList.Add(content);
    }

    private bool IsInGame()
    {
        return false;
    }
    
    /// <summary>
    /// Public entry for the purchase-initiated callback; it takes the same path as DebugVgpTest.
    /// </summary>
    public void PlayHavenVGPPurchaseInitiated(string id)
    {
        this.OnVirtualGoodsPurchaseInitiated(id);
    }

    public void PlayHavenRewardGiven(string name, int quantity)
    {

    }

    // Members
    private List<string> requestList;
    private string currentRequest;
    private string mTokenKey;
    private string mSecretKey;
    private string mVgpItemId;
    private string mDelayedContent;
    private string mDelayedUrl;
    private bool mInitialized;
}
