/// <summary>
/// Holds the package map, read from the bundle maps when BundleManager initialises.
/// </summary>
public class PackageDataManager
{
	private static PackageDataManager sInstance;

	private HdBundleMapData mPackageMapData = new HdBundleMapData();

	public static PackageDataManager Instance
	{
		get
		{
			if (sInstance == null)
			{
				sInstance = new PackageDataManager();
			}
			return sInstance;
		}
	}

	public HdBundleMapData PackageMapData
	{
		get
		{
			return mPackageMapData;
		}
	}
}
