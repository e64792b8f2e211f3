using System.Xml;

/// <summary>
/// An item of the store.
/// </summary>
public class BaseShopItem
{
    public string id;

    public virtual void Parse(XmlNode node)
    {
        id = HdXmlUtils.GetString(node, "id");
    }

    public virtual void Purchase()
    {
    }
}
