/*
 * A single scene object that queues bundle load jobs and drives them from its Update. Requests add
 * jobs to a first-in-first-out queue. Once SetSystemUpdateFinished switches the manager to
 * Running, ProcessJobs runs each frame: it steps current jobs through their states and moves
 * queued jobs in, up to four at a time. Initialize queues the loading of the file and package
 * maps, which other jobs need before they can resolve their bundles.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class BundleManager : MonoBehaviour
{
	public delegate void LoadAssetCallback(UnityEngine.Object obj, string assetPath);
	public delegate void LoadBundleCallback(string bundleName);

	/// <summary>
	/// Set by the first instance to wake. Later instances return early from Awake, and Start,
	/// Update and OnDestroy check against this field.
	/// </summary>
	private static BundleManager sInstance = null;

    private enum eState
    {
		WaitingForUpdate,
        Running
    }
    private int             mMaxConcurrentJobs;
    private List<BundleJob> mCurrentJobs;
    private List<BundleJob> mJobQueue;
    private eState          mState = eState.WaitingForUpdate;

    private bool mLoadAssetsFromBundles;
	private bool mLoadFromServer;
    private HdBundleMapData mBundleMapData;
	/// <summary>
	/// Counts jobs queued through AddJobAndIncLoadCount. The done count is raised by every job's
	/// SetFinished, including the map jobs from Initialize. The presumed count is an estimate, 50
	/// until ClearLoadJobCounts or its setter changes it.
	/// </summary>
	private int				mActualJobCountForLoad = 0;
	private int				mDoneJobCountForLoad = 0;
	private int				mPresumedJobCountForLoad = 50;

	public BundleManager()
		: base()
	{
	}

	// Use this for initialization
	private void Awake()
    {
        if (sInstance != null)
		{
			return;
		}

		sInstance = this;
		
		mLoadAssetsFromBundles = true;
		mLoadFromServer = true;
        if (!HdConfigData.LoadDataFromServer)
        {
            mLoadFromServer = false;
        }

		mState = eState.WaitingForUpdate;

		mCurrentJobs = new List<BundleJob>();
		mJobQueue = new List<BundleJob>();

		mMaxConcurrentJobs = 4;
    }

	public void Initialize()
	{
		BundleJob.DebugInitialise();

		if(mLoadAssetsFromBundles)
		{
			// The map files sit in a bundle under a fixed local path: local/bundlemaps plus the
			// bundle extension. These jobs therefore carry both name and path, and never need the
			// maps to resolve themselves.
			const string bundleName = "bundlemaps";
			string bundlePath = string.Format("local/{0}{1}", bundleName, HdBundleConfigData.BundleFileExtension);

			// Creating the map object makes IsReady false until both maps report loaded, so every
			// job that needs a lookup waits in Initialise.
			mBundleMapData = new HdBundleMapData();
			LoadTextAsyncInternal(bundleName, bundlePath, "BundleData/BundleMaps/FileMap.json.txt", mBundleMapData.OnDataLoaded, BundleJob.AssetType.Misc);
			LoadTextAsyncInternal(bundleName, bundlePath, "BundleData/BundleMaps/PackageMap.json.txt", PackageDataManager.Instance.PackageMapData.OnDataLoaded, BundleJob.AssetType.Misc);
		}
	}

	// Use this for initialization
	private void Start()
	{
		if (this != sInstance)
        {
            return;
		}
	}

	private void OnDestroy()
	{
		if (this != sInstance)
		{
			return;
		}

		sInstance = null;
	}

	// Update is called once per frame
	private void Update ()
    {
		if (this != sInstance)
        {
            return;
		}

		// Jobs can be queued while WaitingForUpdate, but none is processed until
		// SetSystemUpdateFinished.
		switch (mState)
        {
            case eState.WaitingForUpdate:
                break;
            case eState.Running:
                ProcessJobs();
                break;
        }
    }


	#region AssetLoadingInterface

	private void LoadTextAsyncInternal(string bundleName, string bundlePath, string assetPath, LoadAssetCallback loadCallback, BundleJob.AssetType assetType)
	{
		BundleJobLoadText job = new BundleJobLoadText(bundleName, bundlePath, assetPath, loadCallback, false, assetType);
        mJobQueue.Add(job);
    }

    /// <summary>
    /// A synchronous load that bypasses the queue. In bundle mode it looks up the owning bundle and
    /// asks AssetLoader for the asset under Assets/Resources; otherwise it loads the extensionless
    /// path from Resources.
    /// </summary>
    public UnityEngine.Object LoadAsset(string assetPath, BundleHandle bundleHandle, BundleJob.AssetType assetType)
    {
        UnityEngine.Object asset = null;
        if (BundleJob.LoadAssetsFromBundles(assetType))
        {
			string bundleName = GetOwningBundle(assetPath.ToLower());
			string path = System.IO.Path.Combine("Assets/Resources", assetPath);
            asset = AssetLoader.Instance.LoadAsset(path, bundleName, bundleHandle);
		}
		else
		{
			string filePathNoExt = HdUtils.GetFilePathWithoutExtension(assetPath);
			asset = HdResources.Load(filePathNoExt);
		}

        return asset;
    }

    public void LoadTextAsync(string assetPath, LoadAssetCallback loadCallback, BundleJob.AssetType assetType)
    {
		BundleJobLoadText job = new BundleJobLoadText(null, null, assetPath, loadCallback, false, assetType);
		AddJobAndIncLoadCount(job);
    }

    public void LoadAssetAsync(string assetPath, LoadAssetCallback loadCallback, BundleHandle bundleHandle, BundleJob.AssetType assetType)
    {
        BundleJobLoadAsset job = new BundleJobLoadAsset(null, null, assetPath, loadCallback, bundleHandle, false, assetType);
		AddJobAndIncLoadCount(job);
	}

	public void LoadSceneBundleAsync(string sceneName, LoadBundleCallback loadCallback, BundleHandle bundleHandle, BundleJob.AssetType assetType)
	{
		// Scene bundles are found through the map by the lowercased scene file name, e.g. "Forest"
		// looks up "forest.unity". The bundle is marked compressed.
		string bundleAssetPath = sceneName.ToLower() + ".unity";
		BundleJobLoadBundle job = new BundleJobLoadBundle(null, null, bundleAssetPath, loadCallback, bundleHandle, true, assetType);
		AddJobAndIncLoadCount(job);
    }

    public void LoadBundleAsync(string bundleName, LoadBundleCallback loadCallback, BundleHandle bundleHandle, BundleJob.AssetType assetType)
    {
		HdDebug.Assert(mLoadAssetsFromBundles == true, "should not call this if not loading from bundles");
		AddMessage(string.Format("Loading bundle: {0}", bundleName));
		// Only the bundle name is known, so the job's Initialise looks up just the path.
		BundleJobLoadBundle job = new BundleJobLoadBundle(bundleName, null, null, loadCallback, bundleHandle, false, assetType);
		AddJobAndIncLoadCount(job);
    }

    public void SetSystemUpdateFinished()
    {
		HdDebug.Assert(mState == eState.WaitingForUpdate);
		mState = eState.Running;
    }

    public bool IsBusy()
    {
        return (mCurrentJobs.Count > 0 || mJobQueue.Count > 0);
    }

    /// <summary>
    /// True while no map object exists, before Initialize or outside bundle mode, so jobs are not
    /// held back then.
    /// </summary>
    public bool IsReady()
    {
        if (mBundleMapData == null)
        {
            return true;
        }
		
        return (mBundleMapData.IsLoaded() && PackageDataManager.Instance.PackageMapData.IsLoaded());
	}

    /// <summary>
    /// Builds the server key for an asset. For example, "Ui/Icon" with ".png" is looked up as
    /// "Ui/Icon.png"; a found bundle gives ServerBundleFolder, a slash, then the bundle path plus
    /// the bundle extension. If nothing is found it asserts and returns an empty string.
    /// </summary>
    public string GetBundleKeyForAssetPath(string assetPath, string extension)
	{
        string bundleKey = string.Empty;
        if (!string.IsNullOrEmpty(assetPath))
		{
            assetPath = assetPath + extension;

            string bundleName = BundleManager.Instance.GetOwningBundle(assetPath);
            if (!string.IsNullOrEmpty(bundleName))
            {
                string bundlePath = string.Format("{0}{1}", BundleManager.Instance.GetBundlePath(bundleName), HdBundleConfigData.BundleFileExtension);
                bundleKey = string.Format("{0}/{1}", HdBundleConfigData.ServerBundleFolder, bundlePath);
            }
		}

		HdDebug.Assert(!string.IsNullOrEmpty(bundleKey), " cannot find bundle path for " + assetPath);
        return bundleKey;
    }

	/// <summary>
	/// Returns null outside bundle mode. Otherwise the map must be ready; the lookup ignores case
	/// because the map lowercases its keys.
	/// </summary>
	public string GetOwningBundle(string assetPath)
	{
		if(!mLoadAssetsFromBundles)
		{
			return null;
		}

        if( mBundleMapData == null )
        {
            Debug.LogError(assetPath);
        }

		HdDebug.Assert(IsReady());
		return mBundleMapData.GetOwningBundle(assetPath);
	}

	public string GetBundlePath(string bundleName)
	{
		if(!mLoadAssetsFromBundles)
		{
			return null;
		}

		HdDebug.Assert(IsReady());
		return mBundleMapData.GetBundlePath(bundleName);
    }

	#endregion

	public void CloseAll()
    {
		AssetLoader assetLoader = AssetLoader.Instance;

		assetLoader.UnLoadBundles(false);	
    }

	/// <summary>
	/// Starts a new progress phase: both counts return to zero and the estimate is replaced.
	/// </summary>
	public void ClearLoadJobCounts(int presumedCount)
	{
        mActualJobCountForLoad = 0;
        mDoneJobCountForLoad = 0;
        mPresumedJobCountForLoad = presumedCount;
	}

	#region Accessors

	public static BundleManager Instance
    {
        get
        {
                return sInstance;
        }
	}

	public bool LoadAssetsFromBundles
	{
		get
		{
			return mLoadAssetsFromBundles;
		}
	}

	public bool LoadFromServer
	{
		get
		{
			return mLoadFromServer;
		}
	}

	public int DoneJobCount
	{
		get
		{
			return mDoneJobCountForLoad;
		}
		set
		{
			mDoneJobCountForLoad = value;
		}
	}
	public int ActualJobCountForLoad
	{
		get
		{
			return mActualJobCountForLoad;
		}
	}
	public int PresumedJobCountForLoad
	{
		get
		{
			return mPresumedJobCountForLoad;
		}
		set
		{
			mPresumedJobCountForLoad = value;
		}
	}

	#endregion Accessors

	public void DebugPrint()
	{
		AssetLoader assetLoader = AssetLoader.Instance;
		assetLoader.DebugPrint();
    }

    private void AddMessage(string text)
    {
    }

    // private helper functions:
    private void ProcessJobs()
    {
        // Idle jobs retry Initialise every frame until it succeeds. A job that becomes Finished
        // during Update is removed on a later frame. Stepping i back after a removal keeps the
        // next job from being skipped.
        for (int i = 0; i < mCurrentJobs.Count; ++i)
        {
            BundleJob job = mCurrentJobs[i];

            switch (job.State)
            {
                case BundleJob.eState.Idle:
                    // If the job is ready, start it.
                    if (job.Initialise(this))
                    {
                        job.Start(this);
                    }
                    break;
                case BundleJob.eState.Running:
                    // If the job is running, update it.
                    job.Update();
                    break;
                case BundleJob.eState.Finished:
                    // If the job is finished, remove it.
                    mCurrentJobs.Remove(job);
                    --i;
                    break;
                default:
                    break;
            }
        }

		{
			// Free slots, capped by the queue length. For example, with 4 allowed, 1 current and 5
			// queued, 3 jobs move over this frame and start on the next.
			int toStart = (mMaxConcurrentJobs - mCurrentJobs.Count);
			if (toStart > mJobQueue.Count)
			{
				toStart = mJobQueue.Count;
			}
			for (int i = 0; i < toStart; ++i)
			{
				BundleJob next = mJobQueue[0];
				// A blocking job waits at the head of the queue until the current list is empty,
				// and the break keeps every job behind it waiting too. Once it moves in, later
				// jobs may follow it in the same pass.
				if (next.IsBlocking())
				{
					if (mCurrentJobs.Count > 0)
					{
						break;
					}
				}

				mJobQueue.Remove(next);
				mCurrentJobs.Add(next);
			}
		}

		//
		//	assume any unused bundle should be cleaned up if not recently used.
		//
		AssetLoader.Instance.RemoveUnusedBundles();
	}

    private void AddJobAndIncLoadCount(BundleJob job)
    {
        // Each public request passes through here, so the actual count is the number of requests
        // since the last clear.
        ++mActualJobCountForLoad;
        mJobQueue.Add(job);
    }
}
