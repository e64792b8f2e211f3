using UnityEngine;

/// <summary>
/// A job that marks a barrier in the queue. It starts only once every running job has finished, and
/// it completes on its first Update.
/// </summary>
public class BundleJobQueueBlocker : BundleJob
{
	public BundleJobQueueBlocker()
		: base(null, null, null, false, AssetType.Misc)
	{
		AddMessage(string.Format("Created queue blocker job"));

		SetBlocking();
	}

	// It loads nothing, so it has no bundle to look up.
	public override bool Initialise(BundleManager manager)
	{
		return true;
	}

	public override void Start(BundleManager manager)
	{
		base.Start(manager);
	}

	public override void Update()
	{
		base.Update();
		SetFinished();
	}
}
