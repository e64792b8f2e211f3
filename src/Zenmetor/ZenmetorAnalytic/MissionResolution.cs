namespace Zenmetor.ZenmetorAnalytic
{
    /// <summary>
    /// How a mission ended; the member name is the event subtype.
    /// </summary>
    public enum MissionResolution
    {
        MISSION_COMPLETED,
        MISSION_FAILED,
    }
}
