using System.Collections.Generic;

/// <summary>
/// A named reference to the bundles it was used to load. AssetLoader keeps a bundle loaded while some
/// handle holds it; Release lets go of all of them.
/// </summary>
public class BundleHandle
{
	private string mName;
	private List<string> mBundleNames = new List<string>();

	public BundleHandle(string name)
	{
		mName = name;
	}

	public string Name
	{
		get
		{
			return mName;
		}
	}

	public List<string> BundleNames
	{
		get
		{
			return mBundleNames;
		}
	}

	public void Release()
	{
		AssetLoader.Instance.ReleaseHandle(this);
		mBundleNames.Clear();
	}
}
