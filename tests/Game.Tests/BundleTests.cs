/*
 * Runs the bundle manager frame by frame and checks where assets come from: the bundle maps, local
 * resources when bundle loading is off, or zip files fetched from a local content server. Each
 * test starts the manager the way the game does and queues loads whose callbacks append
 * "path=content" strings to mLoaded. It then runs frames and reads the results, the job counters
 * and the console log. Reflection reaches private members to turn bundle loading off and to queue
 * a blocker job.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using UnityEngine;
using Xunit;

public class BundleTests : EngineTest
{
    /// <summary>
    /// Callback results in arrival order, one "path=content" entry per finished load.
    /// </summary>
    readonly List<string> mLoaded = new List<string>();

    // As the game's start does it: create, initialise, then let the jobs run.
    static BundleManager StartBundleManager()
    {
        BundleManager manager = new GameObject("BundleManager").AddComponent<BundleManager>();
        manager.Initialize();
        manager.SetSystemUpdateFinished();
        return manager;
    }

    void OnAsset(Object asset, string path)
    {
        // Text assets record their trimmed text, a null asset records "null", and any other asset
        // records its name. This lets a failed load be seen in the list.
        mLoaded.Add(path + "=" + (asset is TextAsset text ? text.text.Trim() : asset == null ? "null" : asset.name));
    }

    [Fact]
    public void ManagerLoadsTheMapsThenRunsAtMostFourJobsAFrame()
    {
        BundleManager manager = StartBundleManager();
        for (int i = 0; i < 6; i++)
        {
            manager.LoadTextAsync("Texts/Welcome.txt", OnAsset, BundleJob.AssetType.Misc);
        }
        // Nothing has run yet, so the manager is not ready until frames pass.
        Assert.False(manager.IsReady());

        var done = new List<int>();
        for (int frame = 0; frame < 6; frame++)
        {
            Player.Frame();
            done.Add(manager.DoneJobCount);
        }

        Assert.True(manager.IsReady());
        // The done count stays at 0 for the first frame, then rises by four at most per frame and
        // settles at 8. That is more than the six text loads counted in ActualJobCountForLoad.
        Assert.Equal(new[] { 0, 4, 4, 8, 8, 8 }, done);
        Assert.Equal(6, manager.ActualJobCountForLoad);
        Assert.Equal(6, mLoaded.FindAll(l => l == "Texts/Welcome.txt=Welcome, soldier.").Count);
        Assert.False(manager.IsBusy());
    }

    [Fact]
    public void LoadsCallBackWithTheAssetOrBundle()
    {
        BundleManager manager = StartBundleManager();
        var handle = new BundleHandle("test");
        var bundles = new List<string>();
        manager.LoadAssetAsync("Config/Levels.xml", OnAsset, handle, BundleJob.AssetType.Misc);
        manager.LoadBundleAsync("common", bundles.Add, handle, BundleJob.AssetType.Misc);
        manager.LoadSceneBundleAsync("Home", bundles.Add, handle, BundleJob.AssetType.Scene);
        manager.LoadTextAsync("Texts/Missing.txt", OnAsset, BundleJob.AssetType.Misc);
        Player.Run(4);

        Assert.Contains("Config/Levels.xml=<levels>\n  <level name=\"Home\" />\n</levels>", mLoaded);
        // Both the plain bundle load and the scene load of "Home" call back with the bundle name
        // "common".
        Assert.Equal(new[] { "common", "common" }, bundles);
        // A path missing from the maps still calls back, with a null asset, and writes the "Cannot
        // find bundle" line checked below.
        Assert.Contains("Texts/Missing.txt=null", mLoaded);
        Assert.Contains("Cannot find bundle for asset Texts/Missing.txt", Log);

        // The synchronous load returns the text untrimmed, trailing newline included.
        var text = (TextAsset)manager.LoadAsset("Texts/Welcome.txt", handle, BundleJob.AssetType.Misc);
        Assert.Equal("Welcome, soldier.\n", text.text);

        manager.DebugPrint();
        Assert.Contains("Bundle common: 1 handle(s)", Log);
        handle.Release();
        Player.Frame();
        manager.DebugPrint();
        // Once the handle is released and a frame has run, common is no longer listed with a count
        // of zero.
        Assert.DoesNotContain("Bundle common: 0", Log);
    }

    [Fact]
    public void WithBundlesOffLoadsReadLocalResources()
    {
        BundleManager manager = new GameObject("BundleManager").AddComponent<BundleManager>();
        // Bundle loading is switched off through the private field before Initialize runs.
        typeof(BundleManager).GetField("mLoadAssetsFromBundles", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(manager, false);
        manager.Initialize();
        manager.SetSystemUpdateFinished();
        var bundles = new List<string>();
        manager.LoadTextAsync("Config/HdConfig.xml", OnAsset, BundleJob.AssetType.Config);
        manager.LoadAssetAsync("Config/HdConfig.xml", OnAsset, null, BundleJob.AssetType.Config);
        manager.LoadSceneBundleAsync("Home", bundles.Add, null, BundleJob.AssetType.Scene);
        Player.Run(3);

        Assert.True(manager.IsReady());
        Assert.Equal(2, mLoaded.FindAll(l => l.StartsWith("Config/HdConfig.xml=<config")).Count);
        // With bundles off, the scene load calls back with a null bundle name.
        Assert.Equal(new string[] { null }, bundles);
        Assert.IsType<TextAsset>(manager.LoadAsset("Config/HdConfig.xml", null, BundleJob.AssetType.Config));
    }

    [Fact]
    public void QueueBlockerHoldsLaterJobsUntilRunningOnesAreDone()
    {
        BundleManager manager = StartBundleManager();
        MethodInfo add = typeof(BundleManager).GetMethod("AddJobAndIncLoadCount", BindingFlags.Instance | BindingFlags.NonPublic);
        // The blocker job goes in through the private add method, ahead of the text load.
        add.Invoke(manager, new object[] { new BundleJobQueueBlocker() });
        manager.LoadTextAsync("Texts/Welcome.txt", OnAsset, BundleJob.AssetType.Misc);

        Player.Run(2);
        Assert.Empty(mLoaded);
        // Two frames have finished two jobs, but the text callback has not fired, because the
        // blocker still holds the queue.
        Assert.Equal(2, manager.DoneJobCount);
        Player.Run(4);
        Assert.Single(mLoaded);
        Assert.Equal(4, manager.DoneJobCount);
    }

    [Fact]
    public void BundleMapAnswersOwnersAndPaths()
    {
        var map = new HdBundleMapData();
        map.OnDataLoaded(Resources.Load("Bundles/local/bundlemaps.bundle/Assets/Resources/BundleData/BundleMaps/FileMap.json"), "FileMap");
        Assert.True(map.IsLoaded());
        // The owning-bundle lookup matches the path whatever its case.
        Assert.Equal("common", map.GetOwningBundle("Texts/WELCOME.txt"));
        Assert.Null(map.GetOwningBundle("Texts/Other.txt"));
        Assert.Equal("common", map.GetBundlePath("common"));
        // The bundle path lookup is case-sensitive: "Common" finds nothing, though "common" does.
        Assert.Null(map.GetBundlePath("Common"));
        Assert.Contains("home.unity", map.GetFileList());
        Assert.Equal(13, map.GetBundleList().Count);
    }

    [Fact]
    public void FromTheContentServerBundlesComeAsZipFiles()
    {
        var requests = new List<string>();
        // The local server strips the "/bundles/" prefix, records the request, and answers
        // config.bundle with null. For any other request it zips the matching local bundle folder
        // and returns the bytes.
        using (var server = new LocalServer(request =>
        {
            string path = request.Url.AbsolutePath.Substring("/bundles/".Length);
            requests.Add(path);
            if (path == "config.bundle") return null;
            var zip = new MemoryStream();
            ZipFile.CreateFromDirectory(Path.Combine(HdBundleConfigData.LocalBundleFolder, path), zip);
            return zip.ToArray();
        }))
        {
            HdConfigData.LoadDataFromServer = true;
            HdConfigData.ContentServerUrl = server.Url;
            // The finally block puts the static server flag back so that later tests load locally.
            try
            {
                BundleManager manager = StartBundleManager();
                manager.LoadTextAsync("Texts/Welcome.txt", OnAsset, BundleJob.AssetType.Misc);
                Player.Run(3);

                Assert.True(manager.LoadFromServer);
                Assert.Equal(new[] { "Texts/Welcome.txt=Welcome, soldier." }, mLoaded);
                // The bundle maps are fetched first, then only the bundle that owns the requested
                // text.
                Assert.Equal(new[] { "local/bundlemaps.bundle", "common.bundle" }, requests);

                manager.LoadAssetAsync("Config/Plugins.xml", OnAsset, null, BundleJob.AssetType.Misc);
                manager.LoadTextAsync("Texts/Welcome.txt", OnAsset, BundleJob.AssetType.Misc);
                Player.Run(3);
                Assert.Contains("Cannot load bundle config from config.bundle", Log);
                // The config bundle cannot be fetched, so Plugins.xml calls back with null. The
                // repeated Welcome.txt load still succeeds, which makes three entries.
                Assert.Equal("Config/Plugins.xml=null", mLoaded[1]);
                Assert.Equal(3, mLoaded.Count);
                Assert.False(manager.IsBusy());
            }
            finally
            {
                HdConfigData.LoadDataFromServer = false;
            }
        }
    }
}
