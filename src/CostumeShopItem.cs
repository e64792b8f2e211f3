using System.Xml;

/// <summary>
/// A costume of the store, with its upgrade tree:
/// &lt;item type="costume" id="suit_urban" tree="suit"/&gt;
/// </summary>
public class CostumeShopItem : CommonShopItem
{
    public override void Parse(XmlNode node)
    {
        base.Parse(node);
        upgradeTreeId = HdXmlUtils.GetString(node, "tree", null);
    }

    public override bool CanBeBought()
    {
        return !Main.Instance.PlayerInfo.costumes.Contains(id);
    }

    protected override void GiveToPlayer()
    {
        Main.Instance.PlayerInfo.costumes.Add(id);
    }
}
