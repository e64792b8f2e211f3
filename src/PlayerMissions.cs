using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The missions the player has completed and the cutscenes already shown.
/// </summary>
public class PlayerMissions
{
    public List<string> completed = new List<string>();
    public List<string> cutscenesShown = new List<string>();

    public List<string> GetCutscenesShown()
    {
        return cutscenesShown;
    }

    /// <summary>
    /// The first story mission, in the game data's order, that is not completed; null when all are.
    /// </summary>
    public MissionData nextStory
    {
        get { return NextOf("Story"); }
    }

    public IEnumerable<MissionData> CompletedOf(string missionClass)
    {
        return completed.Select(id => Main.Instance.Data.missions[id]).Where(m => m.missionClass == missionClass);
    }

    public MissionData NextOf(string missionClass)
    {
        return Main.Instance.Data.missions.Values.FirstOrDefault(m => m.missionClass == missionClass && !completed.Contains(m.id));
    }
}
