/// <summary>
/// The touch zones of the heads-up display, on the left and right halves of the screen, which the
/// tutorial turns off and on.
/// </summary>
public class HudTouch
{
    public bool isLeftZoneEnabled = true;
    public bool isRightZoneEnabled = true;
}
