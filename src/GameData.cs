using System.Collections.Generic;
using System.Xml;

/// <summary>
/// The game's data, read from Data/GameData.xml.
/// </summary>
public class GameData
{
    public const string Path = "Data/GameData.xml";

    public MopubSuppressionData mopubSuppresionData = new MopubSuppressionData();
    public Dictionary<string, MissionData> missions = new Dictionary<string, MissionData>();

    public static GameData Load()
    {
        GameData data = new GameData();
        HdXmlReader reader = new HdXmlReader(Path);
        if (!reader.IsOkay)
        {
            return data;
        }

        XmlNode root = reader.GetDoc().DocumentElement;
        XmlNode mopub = root["mopub"];
        data.mopubSuppresionData.launchCount = HdXmlUtils.GetInt(mopub, "launchCount", 0);
        data.mopubSuppresionData.timeGapInMinutes = HdXmlUtils.GetFloat(mopub, "timeGapInMinutes", 0f);
        data.mopubSuppresionData.tutorialtimeGapInMinutes = HdXmlUtils.GetFloat(mopub, "tutorialtimeGapInMinutes", 0f);

        foreach (XmlNode node in root.SelectNodes("missions/mission"))
        {
            MissionData mission = MissionData.Parse(node);
            data.missions.Add(mission.id, mission);
        }
        return data;
    }
}
