/// <summary>
/// Holds the package map, read from the bundle maps when BundleManager initialises.
/// </summary>
public class PackageDataManager : Singleton<PackageDataManager>
{
	private HdBundleMapData mPackageMapData = new HdBundleMapData();

	public HdBundleMapData PackageMapData
	{
		get
		{
			return mPackageMapData;
		}
	}
}
