/*
 * Loads one asset and hands it to a caller's callback. In bundle mode, Start asks AssetLoader to
 * load the owning bundle. The download callback then requests the asset under its full Resources
 * path, and completion runs Finish. Otherwise the first Update loads the asset through
 * HdResources. Finish passes the asset to the callback, logs how long the callback took, and marks
 * the job finished.
 */
using System;
using UnityEngine;

public class BundleJobLoadAsset : BundleJob
{
    private static float		sTotalCallbackTime;

    private BundleHandle       mBundleHandle = null;

    private string mFullPath;

    private UnityEngine.Object mAsset;
    private BundleManager.LoadAssetCallback mLoadCallback;

	// for loading from bundle.
    public BundleJobLoadAsset(string bundleName, string bundlePath, string assetPath, BundleManager.LoadAssetCallback loadCallback, BundleHandle bundleHandle, bool bundleCompressed, AssetType assetType)
        : base(assetPath, bundleName, bundlePath, bundleCompressed, assetType)
	{
		mAsset = null;
		mLoadCallback = loadCallback;
        mBundleHandle = bundleHandle;

		AddMessage(string.Format("Created load asset job {0}({1})", assetPath, bundlePath));
    }

    public override void Start(BundleManager manager)
    {
		AddMessage(string.Format("Loading asset {0}...", AssetPath));

		base.Start(manager);

        // Bundled assets are addressed by their project path, e.g. "Ui/Icon.png" becomes
        // "Assets/Resources/Ui/Icon.png".
        mFullPath = "Assets/Resources/" + AssetPath;

		if(BundleManager.Instance.LoadAssetsFromBundles)
		{
			AssetLoader.Instance.LoadBundle(BundleName, BundlePath, OnBundleDownloaded, mBundleHandle, IsBundleCompressed());
		}
    }

    public override void Update()
    {
		base.Update();

		// In bundle mode Update does nothing; the job stays Running until AssetLoader calls back.
		if(!BundleManager.Instance.LoadAssetsFromBundles)
		{
			// Resource loading takes the path without its extension, e.g. "Ui/Icon.png" gives
			// "Ui/Icon".
			string pathNoExt = System.IO.Path.ChangeExtension(AssetPath, null);
			UnityEngine.Object asset = HdResources.Load(pathNoExt);
			Finish(asset);
		}
    }

    private void OnBundleDownloaded()
    {
		AssetLoader.Instance.LoadAssetFromBundle(mFullPath, BundleName, OnCompleted, mBundleHandle);
    }

	private void OnCompleted(UnityEngine.Object asset)
	{
		Finish(asset);
	}

	private void Finish(UnityEngine.Object asset)
	{
        HdDebug.Assert(asset != null, string.Format("Failed to load {0}.", AssetPath));
		mAsset = asset;

		float startTime = Time.realtimeSinceStartup;
		DebugLog.Print(string.Format("Running callback for {0}...", AssetPath));
		mLoadCallback(mAsset, AssetPath);
		DebugLog.Print(string.Format("Ran callback for {0}.", AssetPath));
		float elapsed = Time.realtimeSinceStartup - startTime;
		// Static sum in seconds over every asset job of this class, printed with each log line.
		sTotalCallbackTime += elapsed;
		HdDebug.Log(string.Format("{0} callback time: {1:0.00}. Total: {2:0.00}", AssetPath, elapsed, sTotalCallbackTime));

		SetFinished();
	}
}
