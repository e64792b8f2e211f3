/// <summary>
/// What a finished mission earned: kept with how it ended, the mission and its difficulty.
/// </summary>
public class MissionReward
{
    public Mission.ExitReason reason;
    public MissionData mission;
    public Mission.Difficulty difficulty;

    public MissionReward(Mission.ExitReason reason, MissionData mission, Mission.Difficulty difficulty)
    {
        this.reason = reason;
        this.mission = mission;
        this.difficulty = difficulty;
    }
}
