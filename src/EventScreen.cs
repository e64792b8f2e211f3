/// <summary>
/// The screen of a live event's mission.
/// </summary>
public class EventScreen : NUIScreen
{
    public MissionData mission { get; private set; }

    public static EventScreen Open(MissionData mission)
    {
        EventScreen screen = NUIWindow.Open<EventScreen>();
        screen.mission = mission;
        return screen;
    }
}
