/// <summary>
/// The player attribute service: the game sends it no requests, so it never waits on the server.
/// </summary>
public class PluginAttributeManager : PluginBase
{
    public PluginAttributeManager()
        : base(DebugLog.Type.Network, "AttributeManager")
    {
    }

    public bool WaitingOnServerRequest()
    {
        return false;
    }
}
