/// <summary>
/// Small helpers shared by the game's scripts.
/// </summary>
public static class Util
{
    /// <summary>
    /// The last part of a dotted or nested name, e.g. "Game.States+Idle" gives "Idle".
    /// </summary>
    public static string ToStringShort(string name)
    {
        if (name == null)
        {
            return "null";
        }
        return name.Substring(name.LastIndexOfAny(new char[] { '.', '+' }) + 1);
    }

    public static string ToStringShort(object obj)
    {
        return obj == null ? "null" : ToStringShort(obj.ToString());
    }
}
