namespace Zenmetor.ZenmetorAnalytic
{
    /// <summary>
    /// Client used inside the Unity editor. It inherits the do-nothing behaviour from the base
    /// class.
    /// </summary>
    public class AnalyticsClientEditor : AnalyticsClientBase
    {

    }
}
