/*
 * Holds weapon ids and the equipped one. The first weapon added while none is equipped becomes
 * equipped, and removing a range falls back to the first remaining weapon, or to null.
 */
using System.Collections.Generic;

/// <summary>
/// The weapons the player carries, one per range, and the one in hand.
/// </summary>
public class PlayerWeapons
{
    public List<string> inventory = new List<string>();
    public string equipped;

    public void AddWeaponToInventory(string weaponId)
    {
        inventory.Add(weaponId);
        if (string.IsNullOrEmpty(equipped))
        {
            equipped = weaponId;
        }
    }

    public void RemoveWeaponInInventoryOfRange(WeaponData.Range range)
    {
        inventory.RemoveAll(id => Main.Instance.Data.weapons[id].GetRange() == range);
        // When nothing was equipped, this also picks the first remaining weapon.
        if (!inventory.Contains(equipped))
        {
            equipped = inventory.Count > 0 ? inventory[0] : null;
        }
    }

    public WeaponData GetEquippedWeaponData()
    {
        return string.IsNullOrEmpty(equipped) ? null : Main.Instance.Data.weapons[equipped];
    }
}
