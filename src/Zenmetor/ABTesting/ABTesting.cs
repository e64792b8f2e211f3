namespace Zenmetor.ABTesting
{
    /// <summary>
    /// A/B testing: the player's parameters that decide the test groups.
    /// </summary>
    public static class ABTesting
    {
        public static readonly ABTestingParameters parameters = new ABTestingParameters();
    }
}
