/// <summary>
/// An item of the store's configuration, as the store lists it.
/// </summary>
public class StoreConfigItem
{
}
