/*
 * Loads a whole bundle without taking an asset from it, then reports the bundle name to the
 * caller's callback. In bundle mode, completion comes from AssetLoader after Start. Otherwise the
 * first Update calls the callback directly, so callers still get one notification per request.
 */
using UnityEngine;

public class BundleJobLoadBundle : BundleJob
{
    private static float		sTotalCallbackTime;
    private BundleHandle       mBundleHandle = null;
    private BundleManager.LoadBundleCallback mLoadCallback;

	// For loading from bundle
    public BundleJobLoadBundle(string bundleName, string bundlePath, string assetPath, BundleManager.LoadBundleCallback loadCallback, BundleHandle bundleHandle, bool bundleCompressed, AssetType assetType)
        : base(assetPath, bundleName, bundlePath, bundleCompressed, assetType)
	{
		mLoadCallback = loadCallback;
        mBundleHandle = bundleHandle;
    }

	public override void Start(BundleManager manager)
	{
		AddMessage("Loading Bundle " + BundleName + "...");
		base.Start(manager);

		if(BundleManager.Instance.LoadAssetsFromBundles)
		{
			AssetLoader.Instance.LoadBundle(BundleName, BundlePath, OnCompleted, mBundleHandle, IsBundleCompressed());
		}
    }

    public override void Update()
    {
		base.Update();

		// Outside bundle mode there is nothing to load, so the job completes on its first Update.
		if(!BundleManager.Instance.LoadAssetsFromBundles)
		{
			OnCompleted();
		}
    }

	private void OnCompleted()
	{
		float startTime = Time.realtimeSinceStartup;
		DebugLog.Print(string.Format("Running callback for {0}...", BundleName));
		mLoadCallback(BundleName);
		DebugLog.Print(string.Format("Ran callback for {0}.", BundleName));
		float elapsed = Time.realtimeSinceStartup - startTime;
		sTotalCallbackTime += elapsed;
		// The elapsed and total times are in seconds, shown with two decimals.
		HdDebug.Log(string.Format("{0} callback time: {1:0.00}. Total: {2:0.00}", BundleName, elapsed, sTotalCallbackTime));

		SetFinished();
	}
}
