/*
 * Builds an enemy record from an XML node, filling in defaults for a missing name or type. It can
 * then say whether the enemy has a given modifier from its comma-separated mods list.
 */
using System;
using System.Xml;

/// <summary>
/// An enemy as the game data describes it:
/// &lt;enemy id="soldier" name="Soldier" type="Soldier" prefab="Enemies/Soldier" mods="hostage"/&gt;
/// </summary>
public class EnemyData : BaseData
{
    public string id;
    public string name;
    public CharacterData.eCharacterType CharacterType;
    public string prefab;
    private string[] _mods;

    public static EnemyData Parse(XmlNode node)
    {
        EnemyData enemy = new EnemyData();
        enemy.id = HdXmlUtils.GetString(node, "id");
        // A missing name falls back to the id.
        enemy.name = HdXmlUtils.GetString(node, "name", enemy.id);
        EnumUtils.stringToEnum(HdXmlUtils.GetString(node, "type", "Soldier"), out enemy.CharacterType);
        enemy.prefab = HdXmlUtils.GetString(node, "prefab");
        enemy._mods = Util.Split(HdXmlUtils.GetString(node, "mods", ""), ",");
        return enemy;
    }

    public bool HasMod(string mod)
    {
        // The mod is matched against each entry of the split list by Array.IndexOf, so only an
        // exact, whole entry counts.
        return Array.IndexOf(_mods, mod) >= 0;
    }
}
