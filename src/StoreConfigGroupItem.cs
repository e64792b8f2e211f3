/// <summary>
/// An item's place in a group of the store.
/// </summary>
public class StoreConfigGroupItem
{
    public BaseShopItem item;
}
