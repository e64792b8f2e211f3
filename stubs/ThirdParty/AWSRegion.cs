// Stand-in for the native analytics library's region type (AnalyticsClientCocoa passes it to the
// device's library, which does not run here).
namespace Zenmetor.ZenmetorAnalytic
{
    public enum AWSRegion
    {
        USEast1,
    }
}
