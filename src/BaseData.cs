/// <summary>
/// The base of the game's data records that a pool instantiates objects for.
/// </summary>
public class BaseData
{
}
