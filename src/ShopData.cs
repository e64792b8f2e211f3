using System;
using System.Collections.Generic;

/// <summary>
/// The store, read from Data/Store.xml.
/// </summary>
public class ShopData
{
    public const string Path = "Data/Store.xml";

    // The subscription packs shown in the bank in place of the packs they were recommended for
    public static List<IAPShopItem> m_subList = new List<IAPShopItem>();

    public StoreConfig storeConfig = new StoreConfig();

    public event Action onIAPsValidationUpdated;

    /// <summary>
    /// Asks every real-money item whether the store has confirmed it, then tells the listeners.
    /// </summary>
    public void ValidateIAPs()
    {
        foreach (StoreConfigGroupItem item in storeConfig.FindGroupItems("iaps"))
        {
            item.item.RefreshState();
        }
        if (onIAPsValidationUpdated != null)
        {
            onIAPsValidationUpdated();
        }
    }

    /// <summary>
    /// The store's weapon whose upgrade tree this is; null when there is none.
    /// </summary>
    public WeaponShopItem GetWeaponShopItemByWeapon(string upgradeTreeId)
    {
        return storeConfig.AllItemsList.Find(item => item is WeaponShopItem && ((WeaponShopItem)item).upgradeTreeId == upgradeTreeId) as WeaponShopItem;
    }

    public static ShopData Load()
    {
        ShopData shop = new ShopData();
        HdXmlReader reader = new HdXmlReader(Path);
        if (reader.IsOkay)
        {
            shop.storeConfig.Parse(reader.GetDoc().DocumentElement);
        }
        return shop;
    }
}
