/*
 * Opens the TrialPay offer wall and grants hard currency for its rewards, configured by an
 * integration code, notification key and touch point name read from XML. Initialize calls Disable
 * before checking Enabled; if still enabled, it subscribes the close and reward handlers and
 * starts the SDK. OpenOfferWall refuses a second open while mOfferwallOpen is set, pauses sound
 * and counts the view. OnOfferwallClosed clears the flag, resumes sound and asks PlayHaven for the
 * offerwall_closed placement. OnReward credits the reward, logs the conversion and shows a popup.
 */
using System;
using System.Xml;

using Zenmetor;

/// <summary>
/// Plugin handles TrialPay Offerwall and Rewards.
/// </summary>
public class PluginTrialPay : PluginBase
{
    public PluginTrialPay()
        : base(DebugLog.Type.Advertizing, "TrialPay")
    {
        mOfferwallOpen = false;
    }

    ~PluginTrialPay()
    {
        // Unsubscribing is skipped when disabled, because Initialize subscribes only when the
        // plugin is enabled.
        if (!Enabled)
        {
            return;
        }

        Zenmetor.TrialPay.onOfferwallClosed -= this.OnOfferwallClosed;
        Zenmetor.TrialPay.onReward -= this.OnReward;
    }

    public override void Parse(XmlNode node)
    {
        base.Parse(node);
        mIntegrationCode = HdXmlUtils.GetString(node, "integration_code");
        mNotificationKey = HdXmlUtils.GetString(node, "notification_key");
        mTouchPointName = HdXmlUtils.GetString(node, "touch_point_name");
    }

    public override void Initialize()
    {
        Disable();

        if (!Enabled)
        {
            return;
        }

        HdDebug.Assert(!string.IsNullOrEmpty(mIntegrationCode));
        HdDebug.Assert(!string.IsNullOrEmpty(mTouchPointName));

        Zenmetor.TrialPay.onOfferwallClosed += this.OnOfferwallClosed;
        Zenmetor.TrialPay.onReward += this.OnReward;
        Zenmetor.TrialPay.Init(mIntegrationCode, true);

        AddMessage(string.Format("Initialized."));
    }

    public override void DebugPrint()
    {
        if (!Enabled)
        {
            return;
        }

        AddMessage(string.Format("Touch Point Name: {0}", mTouchPointName));
        AddMessage(string.Format("Notification Key: {0}", mNotificationKey));
        AddMessage(string.Format("Integration Code: {0}", mIntegrationCode));
    }

    public void OpenOfferWall()
    {
        if (!Enabled)
        {
            return;
        }

        // A repeat open is refused until OnOfferwallClosed clears the flag, so the sound pause and
        // the ad count happen once per open.
        if (mOfferwallOpen)
        {
            AddMessage("Offer wall already opened.");
            return;
        }

        mOfferwallOpen = true;
        Zenmetor.TrialPay.OpenOfferwall();

        // Pause the sounds.
        Zenmetor.SoundManager.SoundManager.Instance.PauseSoundSystem(0.25f);

        Main.Instance.PlayerInfo.statistics.globalStatistics.AddAdCountByType("Offerwall", 1);
        AddMessage("Opened offer wall.");
    }
    public bool MOfferwallOpen
    {
        get
        {
            return mOfferwallOpen;
        }
    }

    private void OnOfferwallClosed()
    {
        AddMessage("Closed offer wall.");
        mOfferwallOpen = false;

        // Unpause the sounds.
        Zenmetor.SoundManager.SoundManager.Instance.ResumeSoundSystem(0.25f);
        // This goes through PlayHaven's queue with the default tutorial check, so nothing is shown
        // while the tutorial runs.
        Singleton<PluginManager>.Instance.PlayHaven.ShowPlacement("offerwall_closed");
    }

    private void OnReward(uint reward)
    {
        AddMessage(string.Format("Received reward {0}.", reward));

        // The whole reward amount is credited as hard currency, with TrialPay as the source,
        // before the popup is shown.
        Main.Instance.PlayerInfo.stats.EarnMoney("hard", (int)reward, "TrialPay", "Reward");

        GameAnalytics.LogAdConversion("Trialpay","HC");
        
        // Put up a popup
        AddMessage(string.Format("Received reward: {0} HC.", reward));
        InfoPopup popup = InfoPopup.Open();
        popup.Init(
            Singleton<HdLocalizationManager>.Instance.Localize("loc_reward"),
            Singleton<HdLocalizationManager>.Instance.LocalizeFormat("loc_you_have_received_x", UIUtil.FormatHcCurrencyString((int)reward)));
        popup.AddButton(Singleton<HdLocalizationManager>.Instance.Localize("loc_ok"));
    }

    private void OnPopupOk(object userData)
    {
    }

    // Members
    private string mTouchPointName;
    private string mIntegrationCode;
    private string mNotificationKey;
    private bool mOfferwallOpen;
}
