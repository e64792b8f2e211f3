/// <summary>
/// A mission played as part of a live event.
/// </summary>
public class MissionDataAndEventInfo
{
    public MissionData mission;
    public string eventId;
}
