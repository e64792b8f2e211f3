using System.Collections.Generic;
using System.Xml;

/// <summary>
/// The store's groups of items, from Data/Store.xml:
/// &lt;store&gt;&lt;group id="iaps"&gt;&lt;item type="iap" id="gold_small" productId="..." amount="100"/&gt;&lt;/group&gt;&lt;/store&gt;
/// </summary>
public class StoreConfig
{
    private Dictionary<string, List<StoreConfigGroupItem>> _groups = new Dictionary<string, List<StoreConfigGroupItem>>();

    public List<BaseShopItem> AllItemsList = new List<BaseShopItem>();

    public void Parse(XmlNode root)
    {
        foreach (XmlNode group in root.SelectNodes("group"))
        {
            List<StoreConfigGroupItem> items = new List<StoreConfigGroupItem>();
            foreach (XmlNode node in group.SelectNodes("item"))
            {
                string type = HdXmlUtils.GetString(node, "type");
                BaseShopItem item = type == "iap" ? new IAPShopItem() : type == "weapon" ? new WeaponShopItem() : type == "costume" ? new CostumeShopItem() : new BaseShopItem();
                item.Parse(node);
                AllItemsList.Add(item);
                StoreConfigGroupItem groupItem = new StoreConfigGroupItem();
                groupItem.item = item;
                items.Add(groupItem);
            }
            _groups[HdXmlUtils.GetString(group, "id")] = items;
        }
    }

    /// <summary>
    /// Null when no item has the id.
    /// </summary>
    public BaseShopItem FindItemById(string id)
    {
        return AllItemsList.Find(item => item.id == id);
    }

    /// <summary>
    /// An empty list for a group that does not exist.
    /// </summary>
    public List<StoreConfigGroupItem> FindGroupItems(string groupId)
    {
        List<StoreConfigGroupItem> items;
        return _groups.TryGetValue(groupId, out items) ? items : new List<StoreConfigGroupItem>();
    }
}
