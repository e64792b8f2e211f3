/*
 * Builds the game's data from one XML file. Load reads the mopub suppression numbers, then each
 * mission, weapon, enemy and upgrade tree, and keys each parsed entry by its id in that kind's own
 * dictionary. When the file can't be read, Load returns an instance whose dictionaries are empty
 * and whose suppression fields keep their defaults.
 */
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
    public Dictionary<string, WeaponData> weapons = new Dictionary<string, WeaponData>();
    public Dictionary<string, UpgradeTreeData> upgradeTrees = new Dictionary<string, UpgradeTreeData>();
    public Dictionary<string, EnemyData> enemies = new Dictionary<string, EnemyData>();

    public static GameData Load()
    {
        GameData data = new GameData();
        HdXmlReader reader = new HdXmlReader(Path);
        // An unreadable file is not treated as an error here, so callers get empty dictionaries
        // and never null.
        if (!reader.IsOkay)
        {
            return data;
        }

        XmlNode root = reader.GetDoc().DocumentElement;
        XmlNode mopub = root["mopub"];
        // Zero is passed as the fallback for each of the three suppression values.
        data.mopubSuppresionData.launchCount = HdXmlUtils.GetInt(mopub, "launchCount", 0);
        data.mopubSuppresionData.timeGapInMinutes = HdXmlUtils.GetFloat(mopub, "timeGapInMinutes", 0f);
        data.mopubSuppresionData.tutorialtimeGapInMinutes = HdXmlUtils.GetFloat(mopub, "tutorialtimeGapInMinutes", 0f);

        foreach (XmlNode node in root.SelectNodes("missions/mission"))
        {
            MissionData mission = MissionData.Parse(node);
            // Dictionary.Add throws on a repeated key, so two missions sharing an id end the load
            // with an exception. Ids only need to be unique within one kind, since each kind has
            // its own dictionary.
            data.missions.Add(mission.id, mission);
        }
        foreach (XmlNode node in root.SelectNodes("weapons/weapon"))
        {
            WeaponData weapon = WeaponData.Parse(node);
            data.weapons.Add(weapon.id, weapon);
        }
        foreach (XmlNode node in root.SelectNodes("enemies/enemy"))
        {
            EnemyData enemy = EnemyData.Parse(node);
            data.enemies.Add(enemy.id, enemy);
        }

        foreach (XmlNode node in root.SelectNodes("upgradeTrees/tree"))
        {
            UpgradeTreeData tree = UpgradeTreeData.Parse(node);
            data.upgradeTrees.Add(tree.id, tree);
        }
        return data;
    }
}
