using UnityEngine;

/// <summary>
/// Refills weapons' rounds.
/// </summary>
public static class ResupplyAmmo
{
    /// <summary>
    /// Adds the fraction of each weapon's full load to its rounds, up to the full load.
    /// </summary>
    public static void ResupplyAll(Inventory inventory, float fraction)
    {
        foreach (Weapon weapon in inventory.weapons)
        {
            weapon.ammo = Mathf.Min(weapon.maxAmmo, weapon.ammo + Mathf.RoundToInt(weapon.maxAmmo * fraction));
        }
    }
}
