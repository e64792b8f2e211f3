namespace Zenmetor.UnityBuildSystem
{
    /// <summary>
    /// What this build is: its bundle id and version.
    /// </summary>
    public static class BuildInfo
    {
        public const string bundleId = "com.zenmetor.t5";
        public const string version = "1.2.0";
    }
}
