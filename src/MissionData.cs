using System.Xml;

/// <summary>
/// A mission as the game data describes it:
/// &lt;mission id="m01" scene="Mission01" energy="2" class="Story" type="mission" preBookend="intro_a,intro_b" root="Mission01Root"/&gt;
/// </summary>
public class MissionData
{
    public string id;
    public string scene_name;
    public string root_gameobject;
    public string missionClass;
    public string type;
    public string preBookend;
    public int energy;

    public static MissionData Parse(XmlNode node)
    {
        MissionData mission = new MissionData();
        mission.id = HdXmlUtils.GetString(node, "id");
        mission.scene_name = HdXmlUtils.GetString(node, "scene");
        mission.root_gameobject = HdXmlUtils.GetString(node, "root");
        mission.missionClass = HdXmlUtils.GetString(node, "class");
        mission.type = HdXmlUtils.GetString(node, "type", "mission");
        mission.preBookend = HdXmlUtils.GetString(node, "preBookend", null);
        mission.energy = HdXmlUtils.GetInt(node, "energy", 0);
        return mission;
    }

    public bool IsEvent()
    {
        return type == "event";
    }

    public bool IsStory()
    {
        return missionClass == "Story";
    }

    /// <summary>
    /// Marks the mission completed in the player's progress, once, and saves it.
    /// </summary>
    public void Complete()
    {
        if (!Main.Instance.PlayerInfo.missions.completed.Contains(id))
        {
            Main.Instance.PlayerInfo.missions.completed.Add(id);
        }
        Main.Instance.PlayerInfo.Save();
    }
}
