using Zenmetor.UnityBuildSystem;

/// <summary>
/// Compares this build's version with the versions in the game settings: below "min_version" the game
/// must be updated, below "latest_version" an update is offered; "update_url" is where to get it.
/// </summary>
public static class ForcedUpdate
{
    public static bool NeedToQuit()
    {
        return IsBelow("min_version");
    }

    public static bool NeedToUpdate()
    {
        return IsBelow("latest_version");
    }

    public static string GetUpdateURL()
    {
        return Main.Instance.Settings.GetString("update_url");
    }

    private static bool IsBelow(string setting)
    {
        HdVersion build = new HdVersion();
        HdVersion required = new HdVersion();
        return build.setFromString(BuildInfo.version) && required.setFromString(Main.Instance.Settings.GetString(setting) ?? string.Empty) && build < required;
    }
}
