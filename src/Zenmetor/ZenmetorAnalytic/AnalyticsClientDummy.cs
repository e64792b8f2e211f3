/*
 * Keeps the base behaviour: standard events still check their arguments and are then dropped.
 */
namespace Zenmetor.ZenmetorAnalytic
{
    public class AnalyticsClientDummy : AnalyticsClientBase
    {
    }
}
