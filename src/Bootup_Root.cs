/// <summary>
/// The boot scene's facts: the scene the game starts on.
/// </summary>
public static class Bootup_Root
{
    public const string StartScene = "Home";
}
