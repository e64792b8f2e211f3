using System.Collections.Generic;

/// <summary>
/// The missions the player has completed and the cutscenes already shown.
/// </summary>
public class PlayerMissions
{
    public List<string> completed = new List<string>();
    public List<string> cutscenesShown = new List<string>();

    public List<string> GetCutscenesShown()
    {
        return cutscenesShown;
    }
}
