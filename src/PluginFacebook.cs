/// <summary>
/// Facebook's app event tracking: purchases are logged.
/// </summary>
public class PluginFacebook : PluginBase
{
    public PluginFacebook()
        : base(DebugLog.Type.Analytics, "Facebook")
    {
    }

    public void LogPurchase(string productId)
    {
        if (!Enabled)
        {
            return;
        }

        AddMessage(string.Format("Logged purchase {0}.", productId));
    }
}
