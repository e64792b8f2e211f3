/// <summary>
/// The HelpShift support desk: it has no calls of its own in the game.
/// </summary>
public class PluginHelpShift : PluginBase
{
    public PluginHelpShift()
        : base(DebugLog.Type.Message, "HelpShift")
    {
    }
}
