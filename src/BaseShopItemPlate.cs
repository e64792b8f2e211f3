using System;
using UnityEngine;

/// <summary>
/// A store item's plate: its amount, its bonus and its price, and a tap that asks to buy it.
/// </summary>
public class BaseShopItemPlate : NUIElement
{
    public Action<BaseShopItem> onClick;

    public BaseShopItem item { get; private set; }

    public void Init(BaseShopItem item)
    {
        this.item = item;
        IAPShopItem iap = item as IAPShopItem;
        UILabel label = GetComponentInChildren<UILabel>();
        if (iap != null && label != null)
        {
            IapItem product = Singleton<PluginManager>.Instance.Iap.GetItem(iap.productId);
            label.text = string.Format("{0} +{1}% {2}", UIUtil.FormatHcCurrencyString(iap.amount, true), iap.bonusPercent, product != null ? product.PriceAsString : string.Empty);
        }
    }

    private void OnClick()
    {
        if (onClick != null)
        {
            onClick(item);
        }
    }
}
