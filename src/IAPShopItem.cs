using System.Xml;

/// <summary>
/// A pack of hard currency sold for real money through the in-app purchase plugin. The currency is
/// credited only when the store reports the purchase done.
/// </summary>
public class IAPShopItem : BaseShopItem
{
    public string productId;
    // The store's product of a subscription recommended in place of this pack, when there is one
    public string subId;
    public int amount;
    public int bonusPercent;

    public override void Parse(XmlNode node)
    {
        base.Parse(node);
        productId = HdXmlUtils.GetString(node, "productId");
        amount = HdXmlUtils.GetInt(node, "amount", 0);
        bonusPercent = HdXmlUtils.GetInt(node, "bonusPercent", 0);
    }

    public override void Purchase()
    {
        Buy(false);
    }

    /// <summary>
    /// Ready once the store has confirmed the product, which gives it a title.
    /// </summary>
    public override void RefreshState()
    {
        IapItem item = Singleton<PluginManager>.Instance.IsInitialized ? Singleton<PluginManager>.Instance.Iap.GetItem(productId) : null;
        readyToShow = item != null && !string.IsNullOrEmpty(item.Title);
    }

    /// <summary>
    /// fromPlayHaven marks a purchase that a PlayHaven placement started.
    /// </summary>
    public void Buy(bool fromPlayHaven)
    {
        Singleton<PluginManager>.Instance.Iap.Purchase(string.IsNullOrEmpty(subId) ? productId : subId, OnPurchased);
    }

    private void OnPurchased(PluginIap.Result result, string productId, string transactionId, string receipt)
    {
        PluginUtils.TrackPurchase(productId, transactionId, receipt, result);
        if (result != PluginIap.Result.Success)
        {
            return;
        }

        GameAnalytics.paymentGroup = GameAnalytics.PaymentGroup.Payers;
        Main.Instance.PlayerInfo.stats.EarnMoney("hard", amount, "IAP", productId);
        IapItem item = Singleton<PluginManager>.Instance.Iap.GetItem(productId);
        Main.Instance.Events.onIapPurchased(true, amount, item != null ? item.PriceAsDecimal : 0m);
        Main.Instance.PlayerInfo.Save();
    }
}
