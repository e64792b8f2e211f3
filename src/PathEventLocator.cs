/*
 * Path locator that loads a named event asset from a bundle and runs it frame by frame.
 * InitEventData must run first, and ExecuteEvent only after the load callback has set m_data.
 * Update then advances the action until it reports finished, and OnDestroy releases the bundle
 * handle.
 */
using UnityEngine;

public class PathEventLocator : HdPathLocator {

	public string m_eventName;
	HdEventActionData m_data;
	HdEventAction mAction;
	bool mIsExecuting;
	
	BundleHandle mBundleHandle = null;
	
	void Start ()
	{
		mIsExecuting = false;
		
		HdDebug.Assert(!string.IsNullOrEmpty(m_eventName), " No  event Data ");
	}
	
	public void InitEventData(MissionData currentMissionData)
	{
		SceneData sceneData = Main.Instance.CurrentSceneData;
		// For example, folder Events, root Mission1 and event Intro give
		// Events/Mission1/Intro.asset.
		string filePath = string.Format("{0}/{1}/{2}.asset", sceneData.EventsFolderPath, currentMissionData.root_gameobject, m_eventName);
		
		mBundleHandle = new BundleHandle("eventBundleHandle");
		BundleManager.Instance.LoadAssetAsync(filePath, OnAssetLoaded, mBundleHandle, BundleJob.AssetType.Misc);
	}
	
	void OnAssetLoaded(Object asset, string filePath)
	{
		HdDebug.Assert(asset != null, " cannot load asset from " + filePath);
		
		m_data = asset as HdEventActionData;
	}
	
	public void ExecuteEvent()
	{
		// mIsExecuting is never cleared, so each locator runs its event at most once.
		if (mIsExecuting)
			return;

		mAction = m_data.CreateRunTimeEntity();
		mAction.Start();
		
		mIsExecuting = true;
	}

	void Update ()
	{
		if (mAction != null && mIsExecuting)
		{
			//update
			bool finished = mAction.Update(Time.deltaTime);
			if (finished)
			{
				mAction.Destroy();
				mAction = null;
			}
		}
	}

    void OnDestroy()
	{
		if (mBundleHandle != null)
		{
			mBundleHandle.Release();
			mBundleHandle = null;
		}
	}
}
