/*
 * Loads a text asset and passes it to a callback, holding a bundle handle the job owns. Start
 * creates the handle for the asset path, then the bundle and the asset are loaded through
 * AssetLoader. Finish runs the callback, marks the job finished and releases the handle. Outside
 * bundle mode, the first Update loads through HdResources instead.
 */
using System;
using System.IO;
using UnityEngine;

public class BundleJobLoadText : BundleJob
{
    private static float		sTotalCallbackTime;

 	private eState          mState;
    private string mFullPath;
    private UnityEngine.Object mAsset;
    private BundleManager.LoadAssetCallback mLoadCallback;
    private BundleHandle    mBundleHandle;

	public BundleJobLoadText(string bundleName, string bundlePath, string assetPath, BundleManager.LoadAssetCallback loadCallback, bool bundleCompressed, AssetType assetType)
        : base(assetPath, bundleName, bundlePath, bundleCompressed, assetType)
	{
		mAsset = null;
		mLoadCallback = loadCallback;

		AddMessage(string.Format("Created load text asset job {0}({1})", assetPath, bundleName));
    }

    public override void Start(BundleManager manager)
    {
		AddMessage(string.Format("Loading asset {0}...", AssetPath));

		base.Start(manager);

        mFullPath = "Assets/Resources/" + AssetPath;

		if (BundleManager.Instance.LoadAssetsFromBundles)
		{
            // Start runs once per job, so no handle exists yet. BundleName and BundlePath must
            // already be set by the constructor or by Initialise.
            HdDebug.Assert(mBundleHandle == null);
            mBundleHandle = new BundleHandle(AssetPath);
            HdDebug.Assert(!string.IsNullOrEmpty(BundleName), "Invalid bundle name for asset " + AssetPath);
            HdDebug.Assert(!string.IsNullOrEmpty(BundlePath), "Invalid bundle path for asset " + AssetPath);
            AssetLoader.Instance.LoadBundle(BundleName, BundlePath, OnBundleDownloaded, mBundleHandle, IsBundleCompressed());
		}
    }

    public override void Update()
    {
		base.Update();

		if(!BundleManager.Instance.LoadAssetsFromBundles)
		{
			// Same extension stripping as for other assets, e.g. "Data/List.json.txt" gives
			// "Data/List.json".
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
		HdDebug.Assert(asset != null, string.Format("Failed to load {0} from bundle '{1}'.", AssetPath, BundleName));
		mAsset = asset;

		DebugLog.Print(string.Format("Running callback for {0}...", AssetPath));
		float startTime = Time.realtimeSinceStartup;
		mLoadCallback(mAsset, AssetPath);
		DebugLog.Print(string.Format("Ran callback for {0}.", AssetPath));
		float elapsed = Time.realtimeSinceStartup - startTime;
		sTotalCallbackTime += elapsed;

		SetFinished();

        // The handle exists only when Start ran in bundle mode. It is released after the callback
        // has run and SetFinished was called, then cleared.
        if (mBundleHandle != null)
        {
            mBundleHandle.Release();
            mBundleHandle = null;
        }
    }
}
