/// <summary>
/// The store, read from Data/Store.xml.
/// </summary>
public class ShopData
{
    public const string Path = "Data/Store.xml";

    public StoreConfig storeConfig = new StoreConfig();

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
