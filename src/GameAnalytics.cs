/// <summary>
/// The game's analytics events, sent through the analytics plugin's client when it has one.
/// </summary>
public static class GameAnalytics
{
    public enum PaymentGroup
    {
        NonPayers,
        Payers,
    }

    // Set to Payers by the first real-money purchase.
    public static PaymentGroup paymentGroup = PaymentGroup.NonPayers;

    public static void LogSessionStart()
    {
        Log("session", "APP", "SESSION_START", null);
    }

    public static void LogSessionStop()
    {
        Log("session", "APP", "SESSION_STOP", null);
    }

    public static void LogAdConversion(string network, string currency)
    {
        Log("ad_conversion", "ADS", network, currency);
    }

    private static void Log(string name, string st1, string st2, string st3)
    {
        Zenmetor.ZenmetorAnalytic.IZenmetorAnalytic client = Singleton<PluginManager>.Instance.ZenmetorAnalytics.Client;
        if (client != null)
        {
            client.LogEvent(name, st1, st2, st3, 0, 0);
        }
    }
}
