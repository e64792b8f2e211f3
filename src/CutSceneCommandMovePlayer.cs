/// <summary>
/// Uses the scene's player as the character to walk.
/// </summary>
public sealed class CutSceneCommandMovePlayer : CutSceneCommandMoveCharacter
{
    protected override Character Character
    {
        get
        {
            return Scene.Player;
        }
    }
}
