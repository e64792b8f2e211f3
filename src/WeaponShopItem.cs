using System.Xml;

/// <summary>
/// A weapon of the store, with its upgrade tree and tier:
/// &lt;item type="weapon" id="rifle_mk1" weapon="rifle_mk1" tree="rifle" tier="1" attackPower="20" image="Images/Weapons/rifle"/&gt;
/// </summary>
public class WeaponShopItem : CommonShopItem
{
    public string weaponId;
    public int tier;
    public int attackPower;

    public override void Parse(XmlNode node)
    {
        base.Parse(node);
        weaponId = HdXmlUtils.GetString(node, "weapon");
        upgradeTreeId = HdXmlUtils.GetString(node, "tree");
        tier = HdXmlUtils.GetInt(node, "tier", 0);
        attackPower = HdXmlUtils.GetInt(node, "attackPower", 0);
    }

    public override bool CanBeBought()
    {
        return !Main.Instance.PlayerInfo.weapons.inventory.Contains(weaponId);
    }

    protected override void GiveToPlayer()
    {
        Main.Instance.PlayerInfo.weapons.AddWeaponToInventory(weaponId);
    }

    public WeaponData GetWeaponData()
    {
        return Main.Instance.Data.weapons[weaponId];
    }
}
