/*
 * Base class for the load jobs that BundleManager queues and steps each frame. A job starts Idle,
 * becomes Running after Start, and becomes Finished after SetFinished; the manager drops it from
 * its current list once it sees Finished. While the job is Idle, Initialise fills in the bundle
 * name and bundle file path from the manager's maps when they were not passed in. Subclasses
 * override Start and Update to issue the load, then call SetFinished once.
 */
using UnityEngine;

public class BundleJob
{
	public enum AssetType : int
	{
		Config = 0,
		Item = 1,
		Character = 2,
		Scene = 3,
		Anim = 4,
		Audio = 5,
		Misc = 6,
		Image = 7,
	};

	public enum eState
	{
		Idle,
		Running,
		Finished
	};

    /// <summary>
    /// Shared counter that hands out job ids in creation order; the first job created gets 0.
    /// </summary>
    private static int		sJobId;

    private string          mAssetPath;
    private string          mBundleName;
    private string          mBundlePath;
    private eState			mState;
    private int				mJobId;
    private bool			mIsBlocking = false;
	private bool			mIsBundleCompressed = false;

	private AssetType		mAssetType;

	public BundleJob(string assetPath, string bundleName, string bundlePath, bool bundleCompressed, AssetType assetType)
    {
        // Post-increment, so this job takes the current counter value and the next job gets one
        // more.
        mJobId = (sJobId++);
		mState = eState.Idle;
        mAssetPath = assetPath;
        mBundleName = bundleName;
		mBundlePath = bundlePath;
		mIsBundleCompressed = bundleCompressed;
		mAssetType = assetType;

        AddMessage("Created."); 
	}

	public static void DebugInitialise()
	{
	}


	/// <summary>
	/// The result depends only on the manager's LoadAssetsFromBundles flag.
	/// </summary>
	public static bool LoadAssetsFromBundles(AssetType assetType)
	{
		BundleManager bundleManager = BundleManager.Instance;
		if(!bundleManager.LoadAssetsFromBundles)
		{
			return false;
		}
		return true;
	}

	public bool LoadAssetsFromBundles()
	{
		return LoadAssetsFromBundles(mAssetType);
	}


    /// <summary>
    /// Returns true when the job may start. Outside bundle mode, or when both name and path were
    /// passed in, nothing needs resolving. Otherwise the bundle map must be loaded; while IsReady
    /// is false this returns false and the job stays Idle, so the manager retries it next frame.
    /// </summary>
    public virtual bool Initialise(BundleManager manager)
    {
		HdDebug.Assert(mState == eState.Idle);

		if(!BundleManager.Instance.LoadAssetsFromBundles)
		{
			return true;
		}
		
		if(!this.LoadAssetsFromBundles())
		{
			return true;
		}

		if (mBundlePath != null && mBundleName != null)
		{
			return true;	// Already given.
		}

		if (!manager.IsReady())
		{
			return false;
		}

		if(mBundleName == null)
		{
        	mBundleName = manager.GetOwningBundle(mAssetPath);
			HdDebug.Assert(!string.IsNullOrEmpty(mBundleName), string.Format("Cannot find bundle for asset {0}.", mAssetPath));
		}

		if(mBundlePath == null)
		{
        	string bundlePath = manager.GetBundlePath(mBundleName);
			HdDebug.Assert(!string.IsNullOrEmpty(bundlePath), string.Format("Cannot find bundle path for bundle {0}.", mBundleName));
			// The looked-up path gets BundleFileExtension appended, giving the file path the
			// loader opens.
			mBundlePath = string.Format("{0}{1}", bundlePath, HdBundleConfigData.BundleFileExtension);
		}

        return true;
    }

    public virtual void Start(BundleManager manager)
    {
		HdDebug.Assert(mState == eState.Idle);
		mState = eState.Running;
        AddMessage("Starting...");
    }
    public virtual void Update()
    {
		HdDebug.Assert(mState == eState.Running);
    }

    public bool IsBlocking()
    {
        return mIsBlocking;
    }
	
	public bool IsBundleCompressed()
	{
		return mIsBundleCompressed;
	}


	//
	//	Accessors.
	//

	public eState State
	{
		get
		{
            return mState;
        }
    }
    public int JobId
    {
        get
        {
            return mJobId;
        }
    }
    public string AssetPath
    {
        get
        {
            return mAssetPath;
        }
    }
    public string BundleName
    {
        get
        {
            return mBundleName;
        }
    }
    public string BundlePath
    {
        get
        {
            return mBundlePath;
        }
    }


    protected void SetBlocking()
    {
        mIsBlocking = true;
    }

    /// <summary>
    /// Only valid from Running. Each finished job adds one to the manager's DoneJobCount, whichever
    /// way it was queued.
    /// </summary>
    protected void SetFinished()
    {
        HdDebug.Assert(mState == eState.Running);
        mState = eState.Finished;
        AddMessage("Finished.");

		BundleManager.Instance.DoneJobCount += 1;
	}

    protected void AddMessage(string text)
    {
    }
}
