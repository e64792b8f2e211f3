/// <summary>
/// A weapon's data.
/// </summary>
public class WeaponData
{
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
}
