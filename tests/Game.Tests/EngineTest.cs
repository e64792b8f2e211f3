using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Every test starts on an empty scene of the engine stand-in, and can read what the game logged.
/// </summary>
public abstract class EngineTest : IDisposable
{
    readonly StringWriter mLog = new StringWriter();
    readonly TextWriter mOut = Console.Out;

    protected EngineTest()
    {
        Player.Reset();
        Console.SetOut(mLog);
        ClearStatic(typeof(Singleton<PackageDataManager>), "sInstance");
        ClearStatic(typeof(Singleton<AssetLoader>), "sInstance");
        ClearStatic(typeof(Singleton<PluginManager>), "sInstance");
        ClearStatic(typeof(Singleton<HdPlatform>), "sInstance");
        ClearStatic(typeof(Zenmetor.SoundManager.Internals.UpdatePump), "_instance");
        ClearStatic(typeof(Zenmetor.SoundManager.SoundManager), "_instance");
        ClearStatic(typeof(Zenmetor.SoundManager.SoundManager), "_configBundle");
        ClearStatic(typeof(Zenmetor.SoundManager.SoundManager), "_bundleHandles");
        ClearStatic(typeof(Zenmetor.Plugins.AAds.VideoAds), "onVideoStarted");
        ClearStatic(typeof(Zenmetor.Plugins.AAds.VideoAds), "onVideoFinished");
        AudioListener.pause = false;
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Zenmetor.IAP.AIAP.TestCompletesPurchases = false;
        GameAnalytics.paymentGroup = GameAnalytics.PaymentGroup.NonPayers;
        PlayerPrefs.DeleteAll();
        if (System.IO.Directory.Exists(Application.persistentDataPath))
        {
            System.IO.Directory.Delete(Application.persistentDataPath, true);
        }
    }

    protected string Log { get { return mLog.ToString(); } }

    protected static T Add<T>(string name = "Test") where T : Component
    {
        return new GameObject(name).AddComponent<T>();
    }

    protected static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True(expected == actual, string.Format("Expected {0:F4}, {1:F4}, {2:F4} but got {3:F4}, {4:F4}, {5:F4}", expected.x, expected.y, expected.z, actual.x, actual.y, actual.z));
    }

    /// <summary>
    /// Clears a game singleton kept in a static field, as a fresh start of the game would find it.
    /// </summary>
    protected static void ClearStatic(Type type, string field)
    {
        type.GetField(field, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, null);
    }

    /// <summary>
    /// Starts bundles and the sound manager as the game's start does, and runs the frames they take.
    /// </summary>
    protected static void StartSound()
    {
        BundleManager bundles = new GameObject("BundleManager").AddComponent<BundleManager>();
        bundles.Initialize();
        bundles.SetSystemUpdateFinished();
        Zenmetor.SoundManager.SoundManager.StartLoadingMainAudioBundles();
        Player.Run(4);
    }

    /// <summary>
    /// Boots the game as the host does, from the first scene's Boot object, and runs the frames the
    /// start takes.
    /// </summary>
    protected static Main StartGame()
    {
        GameObject boot = new GameObject("Boot");
        boot.AddComponent<Intro>();
        boot.AddComponent<Boot>();
        Player.Run(6);
        return Main.Instance;
    }

    public virtual void Dispose()
    {
        Console.SetOut(mOut);
        Assert.DoesNotContain("Unhandled exception: ", Log);
        Player.Reset();
    }
}
