/// <summary>
/// The screen where the player picks a mission; it can open on the limited-time missions.
/// </summary>
public class MissionsScreen : NUIScreen
{
    public bool limitedTimeMissionsSelected { get; private set; }

    public static MissionsScreen Open()
    {
        return NUIWindow.Open<MissionsScreen>();
    }

    public void SelectLimitedTimeMissions()
    {
        limitedTimeMissionsSelected = true;
    }
}
