using UnityEngine;

/// <summary>
/// A weapon that a character holds: the game data's weapon it is, and the rounds it carries.
/// </summary>
public class Weapon : MonoBehaviour
{
    public string weaponId;
    public int ammo;
    public int maxAmmo;
}
