/// <summary>
/// Sets or clears the cut-scene pause in one step.
/// </summary>
public sealed class CutSceneCommandPause : CutSceneCommand
{
    public bool Pause = true;

    public override bool Next()
    {
        TimeControl.Pause(Pause, TimeControl.PauseTypes.CutScene);
        return false;
    }
}
