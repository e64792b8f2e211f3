/// <summary>
/// The player's options: the music volume, and the developer menu's invulnerable player.
/// </summary>
public class GameOptions
{
    public float MusicVolume = 1f;
    public bool InvulnerablePlayer;
}
