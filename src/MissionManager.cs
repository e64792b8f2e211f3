/// <summary>
/// The mission being played.
/// </summary>
public class MissionManager : Singleton<MissionManager>
{
    public MissionData CurrentMissionData
    {
        get { return Main.Instance.AppGame.lastMission; }
    }
}
