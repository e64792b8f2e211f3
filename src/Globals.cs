/// <summary>
/// Switches shared by the whole game.
/// </summary>
public static class Globals
{
    // Whether paths, points and locators draw their editor gizmos.
    public static bool sDrawGizmos = true;
}
