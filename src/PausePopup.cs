/// <summary>
/// Pauses the game while it is open.
/// </summary>
public class PausePopup : BasePopup
{
    public static PausePopup Open()
    {
        return NUIWindow.Open<PausePopup>();
    }

    protected override void OnActivate()
    {
        base.OnActivate();
        TimeControl.Pause(true, TimeControl.PauseTypes.Menu);
    }

    protected override void OnDeactivate()
    {
        TimeControl.Pause(false, TimeControl.PauseTypes.Menu);
    }
}
