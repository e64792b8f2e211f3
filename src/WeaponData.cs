/*
 * Builds one weapon's record from an XML node. The range and ammo attribute names are turned into
 * enum values, and the three sway values come straight from float attributes. A missing sway
 * attribute becomes 0.
 */
using System.Xml;

/// <summary>
/// A weapon as the game data describes it:
/// &lt;weapon id="rifle_mk1" range="Medium" ammo="Jacketed" swayDistance="0.1" swaySpeed="1" swayZoomDistance="0.05"/&gt;
/// </summary>
public class WeaponData
{
    /// <summary>
    /// UIUtil.GetAmmoName builds a localization key from these names, for example ammo_name_HEI.
    /// Renaming a member changes that key.
    /// </summary>
    public enum AmmoType
    {
        Jacketed,
        HEI,
        DU,
        HV,
        ELE,
        PLP,
        PLM,
    }

    public enum Range
    {
        Short,
        Medium,
        Long,
    }

    public string id;
    public Range range;
    public AmmoType ammunitionBase;
    public float swayDistance;
    public float swaySpeed;
    public float swayZoomDistance;

    public static WeaponData Parse(XmlNode node)
    {
        WeaponData weapon = new WeaponData();
        weapon.id = HdXmlUtils.GetString(node, "id");
        // "Medium" and "Jacketed" are the defaults passed for absent attributes, before the string
        // is turned into the enum.
        EnumUtils.stringToEnum(HdXmlUtils.GetString(node, "range", "Medium"), out weapon.range);
        EnumUtils.stringToEnum(HdXmlUtils.GetString(node, "ammo", "Jacketed"), out weapon.ammunitionBase);
        weapon.swayDistance = HdXmlUtils.GetFloat(node, "swayDistance", 0f);
        weapon.swaySpeed = HdXmlUtils.GetFloat(node, "swaySpeed", 0f);
        weapon.swayZoomDistance = HdXmlUtils.GetFloat(node, "swayZoomDistance", 0f);
        return weapon;
    }

    /// <summary>
    /// Returns the parsed field unchanged.
    /// </summary>
    public Range GetRange()
    {
        return range;
    }
}
