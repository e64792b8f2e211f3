using UnityEngine;

/// <summary>
/// One hit on a character: how much harm of which kind, who dealt it with which weapon, and where
/// and how hard it struck.
/// </summary>
public class HitInfo
{
    public float damage;
    public DamageInfo.Type type;
    public WeaponData.AmmoType ammo;
    public Character attacker;
    public Vector2 impulse;
    public float armourPiercing;
    public float critical;
    public float force;
    public float damageMultiplier;
    public Vector3 point;
    public GameObject part;
    public float ragdollForce;
    public float ragdollUpForce;
    public Weapon weapon;

    public HitInfo(float damage, DamageInfo.Type type, WeaponData.AmmoType ammo, Character attacker, Vector2 impulse, float armourPiercing, float critical, float force, float damageMultiplier, Vector3 point, GameObject part, float ragdollForce, float ragdollUpForce, Weapon weapon)
    {
        this.damage = damage;
        this.type = type;
        this.ammo = ammo;
        this.attacker = attacker;
        this.impulse = impulse;
        this.armourPiercing = armourPiercing;
        this.critical = critical;
        this.force = force;
        this.damageMultiplier = damageMultiplier;
        this.point = point;
        this.part = part;
        this.ragdollForce = ragdollForce;
        this.ragdollUpForce = ragdollUpForce;
        this.weapon = weapon;
    }
}
