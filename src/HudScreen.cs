/// <summary>
/// The in-mission heads-up display.
/// </summary>
public class HudScreen : NUIScreen
{
    public static HudScreen Open()
    {
        return NUIWindow.Open<HudScreen>();
    }
}
