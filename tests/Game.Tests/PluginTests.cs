/*
 * Exercises the plugin manager and its plugins through the engine test harness, checking log
 * lines, player stats and PlayerPrefs. StartGame boots the game so the singleton manager reads its
 * config, and each test then drives one plugin. Several tests build their own plugin instances and
 * configure them with Parse on a small XML element instead of going through the manager. Tests
 * that need network answers start a LocalServer whose handler builds each reply, and RunUntil
 * pumps frames until the background request settles. Purchases made before
 * AIAP.TestCompletesPurchases is set are expected to fail; once it is set they complete.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.Xml;
using UnityEngine;
using Xunit;
using Zenmetor.IAP;

public class PluginTests : EngineTest
{
    /// <summary>
    /// Wraps an XML fragment in a new document and returns its root element, the node type Parse
    /// takes in these tests; malformed markup makes LoadXml throw and fails the test.
    /// </summary>
    static XmlNode Node(string xml)
    {
        var doc = new XmlDocument();
        doc.LoadXml(xml);
        return doc.DocumentElement;
    }

    [Fact]
    public void ManagerReadsTheConfigInitialisesPluginsAndForwardsToEnabledOnes()
    {
        StartGame();
        PluginManager plugins = Singleton<PluginManager>.Instance;

        Assert.True(plugins.IsInitialized);
        Assert.Contains("[Store] Iap: Initialized.", Log);
        Assert.Contains("[Analytics] ZenmetorAnalytics: Initialized with AnalyticsClientEditor.", Log);
        // The default config enables the placement plugin but leaves AdX and Appirater off, which
        // the later absence of an Appirater foreground log depends on.
        Assert.True(plugins.PlayHaven.Enabled);
        Assert.False(plugins.AdX.Enabled);
        Assert.False(plugins.Appirater.Enabled);

        // A one-second pause and resume makes enabled plugins ask for points, while the disabled
        // Appirater plugin logs nothing.
        Player.PauseApplication(1f);
        Assert.Contains("[Ads] Tapjoy points asked.", Log);
        Assert.DoesNotContain("[Appirater] Foreground", Log);

        // With the launch flag set, the next foreground event queues a game_launch interstitial,
        // which only appears in the log after a frame has run.
        App.PlayHavenGameLaunch = true;
        plugins.ApplicationEnteredForeground();
        Player.Run(1);
        Assert.Contains("[Ads] Interstitial: game_launch", Log);

        // This second manager is not the singleton and is fed the test data file directly. The
        // initialised delegate must fire during OnDataLoaded, and an unknown plugin element is
        // logged and skipped without failing the load.
        var other = new PluginManager();
        bool initialised = false;
        other.AddInitialisedDelegate(() => initialised = true);
        other.OnDataLoaded(Resources.Load("TestData/Plugins"), "Plugins.xml");
        Assert.True(initialised);
        Assert.Contains("PluginMan: Ignoring unknown plugin 'Fyber'.", Log);
        Assert.False(other.Kontagent.Enabled);
        // Update on a manager whose plugins stayed disabled must run without throwing.
        other.Update(0.1f);
    }

    [Fact]
    public void PurchasesEndUnpaidUnlessTheStoreCompletesThem()
    {
        Main main = StartGame();
        // The first item of the "iaps" group is a small gold pack, which the editor store reports
        // with its product id as its title and a price of 99 cents.
        var gold = (IAPShopItem)main.ShopData.storeConfig.FindGroupItems("iaps")[0].item;
        var purchases = new List<int>();
        main.Events.onIapPurchased += (isHC, amount, price) => purchases.Add(amount);
        Assert.Equal(gold.productId, Singleton<PluginManager>.Instance.Iap.GetItem(gold.productId).Title);
        Assert.Equal(99, Singleton<PluginManager>.Instance.Iap.GetItem(gold.productId).PriceInCents);

        // The store fails this transaction, so no hard currency is granted and the failure reaches
        // the placement plugin as an error resolution.
        gold.Buy(false);
        Assert.Equal(0, main.PlayerInfo.stats.hardCurrency);
        Assert.Contains("OnTransactionFailed: ID=com.zenmetor.t5.gold_small", Log);
        Assert.Contains("[Ads] PlayHaven resolution com.zenmetor.t5.gold_small x1: error", Log);

        // With completion on, the same purchase grants 100 hard currency and fires onIapPurchased
        // once with that amount. It also moves the player into the Payers group and finalizes the
        // transaction.
        AIAP.TestCompletesPurchases = true;
        gold.Buy(false);
        Assert.Equal(100, main.PlayerInfo.stats.hardCurrency);
        Assert.Equal(new[] { 100 }, purchases);
        Assert.Equal(GameAnalytics.PaymentGroup.Payers, GameAnalytics.paymentGroup);
        Assert.Contains("[Analytics] Facebook: Logged purchase com.zenmetor.t5.gold_small.", Log);
        Assert.Contains("[Store] Finalized transaction", Log);
    }

    [Fact]
    public void ReceiptServerAnswerDecidesAValidatedPurchase()
    {
        StartGame();
        // The handler captures valid, so flipping it later changes the next reply without
        // restarting the server.
        bool valid = true;
        var paths = new List<string>();
        using (var server = new LocalServer(request =>
        {
            paths.Add(request.Url.AbsolutePath);
            string id = HttpUtility.ParseQueryString(request.Url.Query)["uniqueRequestId"];
            // Doubled braces are literal braces in string.Format. The reply echoes the request's
            // uniqueRequestId and sets isValid from the captured flag.
            string json = string.Format("{{\"success\":true,\"errorCode\":\"NONE\",\"isValid\":{0},\"productId\":\"com.zenmetor.t5.test_pack\",\"uniqueRequestId\":\"{1}\"}}", valid ? "true" : "false", id);
            return Encoding.UTF8.GetBytes(json);
        }))
        {
            // A fresh plugin with no product list still calls its validated delegate exactly once
            // during Initialize.
            var fresh = new PluginIap();
            fresh.Parse(Node("<config enabled='true'/>"));
            int validations = 0;
            fresh.AddProductsValidatedDelegate(() => validations++);
            fresh.Initialize();
            Assert.Equal(1, validations);

            PluginIap iap = Singleton<PluginManager>.Instance.Iap;
            // useGVS with stage_GVSUrl sends validation to the local server. The 'free' price text
            // fails decimal conversion and is logged, while no conversion error is logged for the
            // comma price of the first item.
            iap.Parse(Node("<config enabled='true' useGVS='true' stage_GVSUrl='" + server.Url + "' gameId='t5'><iap_products>"
                + "<item iap='com.zenmetor.t5.test_pack' price='€1,99' price_cents='199' type='Pack'/>"
                + "<item iap='com.zenmetor.t5.free' price='free' price_cents='1' type='Pack'/></iap_products></config>"));
            iap.Initialize();
            Assert.Contains("IAP: Cannot convert  (free) to a decimal.", Log);
            Assert.DoesNotContain("(€1,99)", Log);
            AIAP.TestCompletesPurchases = true;

            var results = new List<PluginIap.Result>();
            var failures = new List<string>();
            iap.onTransactionFailed += (productId, error, code) => failures.Add(productId);
            // Purchase returns before validation ends, so the plugin reports a pending server
            // request until both the validate call and the consume call have been answered.
            iap.Purchase("com.zenmetor.t5.test_pack", (result, productId, transactionId, receipt) => results.Add(result));
            Assert.True(iap.WaitingOnServerRequest());
            RunUntil(() => !iap.WaitingOnServerRequest() && paths.Count >= 2);
            Assert.Equal(new[] { PluginIap.Result.Success }, results);
            Assert.Equal(new[] { "/service/v1/iap/validate/appstore", "/service/v1/iap/consume/appstore" }, paths);

            // With isValid false, the next purchase ends in Fail, and onTransactionFailed reports
            // the product id exactly once.
            valid = false;
            iap.Purchase("com.zenmetor.t5.test_pack", (result, productId, transactionId, receipt) => results.Add(result));
            RunUntil(() => !iap.WaitingOnServerRequest());
            Assert.Equal(new[] { PluginIap.Result.Success, PluginIap.Result.Fail }, results);
            Assert.Equal(new[] { "com.zenmetor.t5.test_pack" }, failures);
            // A failed validation does not block later purchases: Purchase returns true again. The
            // final RunUntil drains that request before the server is disposed.
            Assert.True(iap.Purchase("com.zenmetor.t5.test_pack", (result, productId, transactionId, receipt) => results.Add(result)));
            RunUntil(() => !iap.WaitingOnServerRequest());
        }
    }

    /// <summary>
    /// Pumps up to 200 frames with a 5 ms sleep after each, which gives background requests roughly
    /// a second. It then asserts the condition, so a timeout fails the test instead of hanging it.
    /// </summary>
    static void RunUntil(Func<bool> done)
    {
        for (int i = 0; i < 200 && !done(); i++)
        {
            Player.Frame();
            System.Threading.Thread.Sleep(5);
        }
        Assert.True(done());
    }

    [Fact]
    public void InterstitialsWaitForLaunchesTheTutorialAndPayers()
    {
        StartGame();
        PluginMopub mopub = Singleton<PluginManager>.Instance.Mopub;
        // Starting the game records one launch, and with one launch no interstitial is shown.
        Assert.Equal(1, PlayerPrefs.GetInt("mopub-launch-count"));
        Assert.False(mopub.ShowInterstitial(PluginMopub.PrefetchType.StoreClose));

        // Five launches are not enough while the stored tutorial end is only two minutes old.
        // SetTutorialState reads that stored time again.
        PlayerPrefs.SetInt("mopub-launch-count", 5);
        PlayerPrefs.SetString("mopub_tutoial_end", DateTime.Now.AddMinutes(-2).ToString());
        mopub.SetTutorialState();
        Assert.False(mopub.ShowInterstitial(PluginMopub.PrefetchType.StoreClose));

        // With the end time moved twenty minutes back, the TypeCount value is passed and still
        // returns false.
        PlayerPrefs.SetString("mopub_tutoial_end", DateTime.Now.AddMinutes(-20).ToString());
        mopub.SetTutorialState();
        Assert.False(mopub.ShowInterstitial(PluginMopub.PrefetchType.TypeCount));

        // While a Tutorial object exists, interstitials are refused. Finishing it writes an end
        // time to PlayerPrefs within the next frame.
        Tutorial tutorial = Add<Tutorial>("Tutorial");
        Assert.False(mopub.ShowInterstitial(PluginMopub.PrefetchType.StoreClose));
        tutorial.Finish();
        Player.Frame();
        Assert.NotEqual(string.Empty, PlayerPrefs.GetString("mopub_tutoial_end"));
        // A player in the Payers group gets no interstitial.
        GameAnalytics.paymentGroup = GameAnalytics.PaymentGroup.Payers;
        Assert.False(mopub.ShowInterstitial(PluginMopub.PrefetchType.StoreClose));

        // A non-payer gets one interstitial here, and the request made right after it is refused.
        GameAnalytics.paymentGroup = GameAnalytics.PaymentGroup.NonPayers;
        Assert.True(mopub.ShowInterstitial(PluginMopub.PrefetchType.MainScreenToMissions));
        Assert.Contains("[Ads] Interstitial: main screen to missions", Log);
        Assert.False(mopub.ShowInterstitial(PluginMopub.PrefetchType.StoreClose));
    }

    [Fact]
    public void PlayHavenQueuesPlacementsAndStartsPurchases()
    {
        Main main = StartGame();
        PluginPlayHaven playHaven = Singleton<PluginManager>.Instance.PlayHaven;
        // Queuing the same placement twice logs and drops the duplicate. The queued placements
        // then show one per frame in queue order, and each one counts as an interstitial in the ad
        // statistics.
        playHaven.ShowPlacement("bank_launch");
        playHaven.ShowPlacement("bank_launch");
        playHaven.ShowPlacement("more_games");
        Assert.Contains("Ignoring 'bank_launch' as already queued.", Log);

        Player.Frame();
        Assert.Contains("[Ads] Interstitial: bank_launch", Log);
        Assert.DoesNotContain("[Store] Launch get more games.", Log);
        Player.Frame();
        Assert.Contains("[Store] Launch get more games.", Log);
        Assert.Equal(2, main.PlayerInfo.statistics.globalStatistics.adCountByType["interstitial"]);

        // While a Tutorial exists, queued placements are held back: mission_end never reaches the
        // log, even after two frames.
        Add<Tutorial>("Tutorial");
        playHaven.ShowPlacement("mission_end");
        PluginUtils.ShowPlacement("tutorial_end");
        Player.Run(2);
        Assert.DoesNotContain("mission_end", Log);
        Assert.Equal(0, playHaven.GetNumberOfNewGames());

        // An unrecognised product id cancels the purchase. A known one, with completion on, buys
        // the large pack and brings hard currency to 600.
        playHaven.PlayHavenVGPPurchaseInitiated("unknown");
        Assert.Contains("PlayHaven VGP IAP product ID 'unknown' not recognized, cancelled.", Log);
        AIAP.TestCompletesPurchases = true;
        playHaven.PlayHavenVGPPurchaseInitiated("com.zenmetor.t5.gold_large");
        Assert.Equal(600, main.PlayerInfo.stats.hardCurrency);
        Assert.Contains("[Ads] PlayHaven resolution com.zenmetor.t5.gold_large x1: buy", Log);
    }

    [Fact]
    public void VideosRewardByZoneAndPauseSoundAroundThem()
    {
        Main main = StartGame();
        PluginVideoAds videos = Singleton<PluginManager>.Instance.VideoAds;
        // In the editor, the gold zone reports a video as available.
        Assert.True(videos.IsAdColonyVideoAvailableByZone(PluginVideoAds.AdColonyZoneID_CVA_Gold));

        // Showing the video logs it and counts one video ad, and sound is not left paused
        // afterwards.
        videos.ShowAdColonyVideoAvailableByZone(PluginVideoAds.AdColonyZoneID_CVA_Gold, true);
        Assert.Contains("[Ads] Video: videoads", Log);
        Assert.False(AudioListener.pause);
        Assert.Equal(1, main.PlayerInfo.statistics.globalStatistics.adCountByType["video"]);
        // Called with 5, the reward adds 1 hard currency. It also logs an ad conversion and opens
        // an InfoPopup.
        videos.OnVideoAdsReward(5);
        Assert.Equal(1, main.PlayerInfo.stats.hardCurrency);
        Assert.Contains("Analytics: ad_conversion ADS AdColony HC", Log);
        Assert.NotNull(GameObject.Find("InfoPopup"));

        // After an unknown zone is logged as not found, the next reward only reports true to
        // OnAndroidVideoFinished and credits nothing.
        bool told = false;
        videos.OnAndroidVideoFinished = shown => told = shown;
        videos.ShowAdColonyVideoAvailableByZone("NO_SUCH_ZONE");
        Assert.Contains("ShowAdColonyVideoAvailableByZone couldn't find: NO_SUCH_ZONE", Log);
        videos.OnVideoAdsReward(2);
        Assert.True(told);
        Assert.Equal(1, main.PlayerInfo.stats.hardCurrency);
    }

    [Fact]
    public void TrackersLogWhatTheyTrackOnlyWhileEnabled()
    {
        Main main = StartGame();
        // The manager's own AdX is disabled, so tracking through it logs nothing. Each instance
        // created below is enabled through Parse.
        Singleton<PluginManager>.Instance.AdX.TrackTutorialComplete();
        Assert.DoesNotContain("[AdX]", Log);

        var adx = new PluginAdX();
        adx.Parse(Node("<config enabled='true'/>"));
        adx.TrackTutorialComplete();
        adx.TrackSuccessfulPurchase("com.zenmetor.t5.gold_small");
        var nanigans = new PluginNanigans();
        nanigans.Parse(Node("<config enabled='true'/>"));
        nanigans.TrackPurchase("com.zenmetor.t5.gold_small");
        var kontagent = new PluginKontagent();
        kontagent.Parse(Node("<config enabled='true'/>"));
        kontagent.RevenueTracking("com.zenmetor.t5.gold_large");
        // The two-argument Log pads the missing fields with blanks. The six-argument form logs its
        // fourth argument first and its two numbers in reverse order.
        kontagent.Log("mission_start", "m1");
        kontagent.Log("a", "b", "c", "shop", 5, 2);
        var appirater = new PluginAppirater();
        appirater.Parse(Node("<config enabled='true' url='x'/>"));
        // The significant event sent before SetReady is not logged, but SetReady itself is logged.
        appirater.UserDidSignificantEvent();
        appirater.SetReady("Rate", "Rate us", "Yes", "No", "Later");
        var trialPay = new PluginTrialPay();
        trialPay.Parse(Node("<config enabled='true'/>"));
        // A second open while the wall is already open logs that fact, and only one Offerwall ad
        // is counted.
        trialPay.OpenOfferWall();
        trialPay.OpenOfferWall();
        // A PluginSocial that was never parsed reports nothing.
        new PluginSocial().ReportAchievement("first_blood");

        Assert.Contains("[AdX] Action tutorial_complete", Log);
        Assert.Contains("[AdX] Purchase 0 USD", Log);
        Assert.Contains("[Nanigans] Purchase gold_small 99", Log);
        Assert.Contains("[Kontagent] Revenue 499", Log);
        Assert.Contains("[Kontagent] Event mission_start m1   ", Log);
        Assert.Contains("[Kontagent] Event shop a b c 2 5", Log);
        Assert.Contains("[Appirater] Ready", Log);
        Assert.DoesNotContain("[Appirater] Significant event", Log);
        Assert.Contains("TrialPay: Opened offer wall.", Log);
        Assert.Contains("TrialPay: Offer wall already opened.", Log);
        Assert.Equal(1, main.PlayerInfo.statistics.globalStatistics.adCountByType["Offerwall"]);
        Assert.DoesNotContain("achievement", Log);
    }

    [Fact]
    public void ServerTimeRunsOnFromTheTimeServersAnswer()
    {
        // The server answers every request with the same fixed UTC timestamp.
        using (var server = new LocalServer(request => Encoding.UTF8.GetBytes("2030-01-02T03:04:05Z")))
        {
            // The time server URL is static, so it is reset in finally and later tests see the
            // default address.
            HdConfigData.TimeServerUrl = server.Url + "/time";
            try
            {
                var plugin = new PluginServerTime();
                plugin.Parse(Node("<config enabled='true'/>"));
                plugin.Initialize();
                // Before the answer arrives, the plugin is not valid.
                plugin.Update(0f);
                Assert.False(plugin.IsValid);
                RunUntil(() => Util.IsServerTimeAvailable());
                // The plugin's UtcTime keeps running from the server's answer: after 30 more
                // frames it is expected between 0.9 and 3 seconds past the fixed timestamp.
                Player.Run(30);
                plugin.Update(0f);
                Assert.True(plugin.IsValid);
                Assert.InRange((plugin.UtcTime - new DateTime(2030, 1, 2, 3, 4, 5, DateTimeKind.Utc)).TotalSeconds, 0.9, 3);
            }
            finally
            {
                HdConfigData.TimeServerUrl = "http://127.0.0.1:8602/time";
            }
        }
    }
}
