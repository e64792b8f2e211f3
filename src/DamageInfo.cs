/// <summary>
/// What kind of harm a hit does.
/// </summary>
public class DamageInfo
{
    public enum Type
    {
        Bullet,
        Explosion,
        Energy,
        Fire,
    }
}
