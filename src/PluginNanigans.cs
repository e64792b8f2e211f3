/*
 * Sends purchase and tutorial-complete events to Nanigans, configured by a Facebook id parsed from
 * XML. Initialize calls Disable before checking Enabled, so setup and every tracking call run only
 * if Enabled is still true after that call.
 */
using System;
using System.Xml;

using Zenmetor;

/// <summary>
/// Plugin for the Nanigans analytics plugin (http://www.nanigans.com).
/// </summary>
public class PluginNanigans : PluginBase
{
    public PluginNanigans()
        : base(DebugLog.Type.Analytics, "Nanigans")
    {
    }

    ~PluginNanigans()
    {
    }

    public override void Parse(XmlNode node)
    {
        base.Parse(node);
        mFacebookId = HdXmlUtils.GetString(node, "facebook_id");
    }

    public override void Initialize()
    {
        // Force nanigans off.
        Disable();

        if (!Enabled)
        {
            return;
        }

        HdDebug.Assert(!string.IsNullOrEmpty(mFacebookId));
        Zenmetor.Nanigans.Init(mFacebookId);
        AddMessage(string.Format("Initialized."));
    }

    public void TrackPurchase(string iapId)
    {
        if (!Enabled)
        {
            return;
        }

        // Get price in cents.
        IapItem item = Singleton<PluginManager>.Instance.Iap.GetItem(iapId);
        // A product id with no known IAP item is still tracked, with a price of 0, rather than
        // skipped.
        uint price = 0;

        if (item != null)
        {
            price = (uint)item.PriceInCents;
        }

        // Remove the string appended by the IAP service
        string shortId = iapId.Replace("com.zenmetor.t5.", string.Empty);

        // Track on Nanigans.
        Zenmetor.Nanigans.TrackPurchase(shortId, price);

        // The log shows the id after the prefix has been removed, which is the same id that was
        // sent to Nanigans.
        AddMessage(string.Format("Tracked purchase iap:{0} cents:{1}.", shortId, price));
    }

    public void TrackTutorialComplete()
    {
        if (!Enabled)
        {
            return;
        }

        AddMessage("Tracked tutorial complete.");
        Zenmetor.Nanigans.TrackTutorialComplete();
    }

    public override void DebugPrint()
    {
        if (!Enabled)
        {
            return;
        }
    }

    // Members
    private string mFacebookId;
}
