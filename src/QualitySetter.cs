/// <summary>
/// The game's quality choices.
/// </summary>
public class QualitySetter
{
    public static bool PlayHavenEnabled = true;

    public bool BlastWaveEnabled = true;
    public bool AdvancedUIAnimations = true;
    public bool smokeInMainMenu = true;
}
