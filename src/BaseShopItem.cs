using System.Xml;

/// <summary>
/// An item of the store, shown once it is ready (a product the store has confirmed).
/// </summary>
public class BaseShopItem : StoreConfigItem
{
    public string id;
    public string imageTexturePath;
    public bool readyToShow = true;

    public virtual void Parse(XmlNode node)
    {
        id = HdXmlUtils.GetString(node, "id");
        imageTexturePath = HdXmlUtils.GetString(node, "image", null);
    }

    public virtual void Purchase()
    {
    }

    public virtual void RefreshState()
    {
    }

    public BaseShopItem Clone()
    {
        return (BaseShopItem)MemberwiseClone();
    }
}
