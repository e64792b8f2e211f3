using System.IO;
using UnityEngine;

/// <summary>
/// Where bundles are found: each is a folder (or, from the server, a zip file) named with the bundle
/// extension.
/// </summary>
public static class HdBundleConfigData
{
	public const string BundleFileExtension = ".bundle";

	// The folder of bundles on the content server
	public const string ServerBundleFolder = "bundles";

	// The folder of bundles shipped with the game
	public static string LocalBundleFolder
	{
		get
		{
			return Path.Combine(Application.dataPath, "Resources/Bundles");
		}
	}
}
