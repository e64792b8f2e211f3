/*
 * Keeps one loaded bundle per name and counts how many handles hold it. A bundle is read on its
 * first request, over HTTP from the content server or from the local bundle folder. LoadBundle
 * loads a bundle and records the handle, LoadAssetFromBundle reads from a bundle already loaded,
 * and LoadAsset chains the two synchronously. ReleaseHandle only lowers the counts. Bundles are
 * unloaded later, by RemoveUnusedBundles once a count is zero or below, or all together by
 * UnLoadBundles.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using UnityEngine;

/// <summary>
/// Loads bundles, from the local bundle folder or, when BundleManager loads from the server, from the
/// content server, and hands assets out of them. A bundle stays loaded while a BundleHandle holds it.
/// </summary>
public class AssetLoader : Singleton<AssetLoader>
{
	private class LoadedBundle
	{
		public AssetBundle bundle;
		public int handleCount;
	}

	private Dictionary<string, LoadedBundle> mBundles = new Dictionary<string, LoadedBundle>();

	public void LoadBundle(string bundleName, string bundlePath, Action onLoaded, BundleHandle bundleHandle, bool compressed)
	{
		LoadedBundle loaded = GetOrLoad(bundleName, bundlePath);
		// A handle adds to a bundle's count once. A second load through the same handle finds the
		// name in its list and leaves the count as it is, so one ReleaseHandle undoes it.
		if (loaded != null && bundleHandle != null && !bundleHandle.BundleNames.Contains(bundleName))
		{
			bundleHandle.BundleNames.Add(bundleName);
			++loaded.handleCount;
		}
		// This runs even when the bundle could not be loaded, so the callback has to cope with a
		// missing bundle.
		onLoaded();
	}

	public void LoadAssetFromBundle(string assetPath, string bundleName, Action<UnityEngine.Object> onLoaded, BundleHandle bundleHandle)
	{
		LoadedBundle loaded = Find(bundleName);
		// A bundle that is not loaded gives null and is not loaded here; the handle is not used.
		onLoaded(loaded != null ? loaded.bundle.Load(assetPath) : null);
	}

	/// <summary>
	/// Loads the owning bundle at once if it is not loaded yet.
	/// </summary>
	public UnityEngine.Object LoadAsset(string assetPath, string bundleName, BundleHandle bundleHandle)
	{
		UnityEngine.Object asset = null;
		string bundlePath = BundleManager.Instance.GetBundlePath(bundleName) + HdBundleConfigData.BundleFileExtension;
		// Every step of this chain runs synchronously, so the lambda has set asset before the
		// return; after a failed load asset stays null.
		LoadBundle(bundleName, bundlePath, () => LoadAssetFromBundle(assetPath, bundleName, a => asset = a, bundleHandle), bundleHandle, false);
		return asset;
	}

	public void ReleaseHandle(BundleHandle bundleHandle)
	{
		foreach (string bundleName in bundleHandle.BundleNames)
		{
			LoadedBundle loaded = Find(bundleName);
			if (loaded != null)
			{
				--loaded.handleCount;
			}
		}
	}

	/// <summary>
	/// Unloads every bundle that no handle holds.
	/// </summary>
	public void RemoveUnusedBundles()
	{
		// The loop walks a copy because entries are removed from mBundles inside it.
		foreach (KeyValuePair<string, LoadedBundle> pair in new List<KeyValuePair<string, LoadedBundle>>(mBundles))
		{
			// A bundle loaded without a handle keeps a count of 0, so the next sweep removes it.
			if (pair.Value.handleCount <= 0)
			{
				pair.Value.bundle.Unload(false);
				mBundles.Remove(pair.Key);
			}
		}
	}

	public void UnLoadBundles(bool unloadAllLoadedObjects)
	{
		foreach (LoadedBundle loaded in mBundles.Values)
		{
			loaded.bundle.Unload(unloadAllLoadedObjects);
		}
		mBundles.Clear();
	}

	public void DebugPrint()
	{
		foreach (KeyValuePair<string, LoadedBundle> pair in mBundles)
		{
			DebugLog.Print(string.Format("Bundle {0}: {1} handle(s)", pair.Key, pair.Value.handleCount));
		}
	}

	private LoadedBundle Find(string bundleName)
	{
		LoadedBundle loaded;
		return bundleName != null && mBundles.TryGetValue(bundleName, out loaded) ? loaded : null;
	}

	private LoadedBundle GetOrLoad(string bundleName, string bundlePath)
	{
		LoadedBundle loaded = Find(bundleName);
		// A null or empty name is never loaded or stored, and the caller gets null.
		if (loaded != null || string.IsNullOrEmpty(bundleName))
		{
			return loaded;
		}

		AssetBundle bundle;
		if (BundleManager.Instance.LoadFromServer)
		{
			string url = string.Format("{0}/{1}/{2}", HdConfigData.ContentServerUrl, HdBundleConfigData.ServerBundleFolder, bundlePath);
			using (HttpClient client = new HttpClient())
			{
				// A failed download is a bundle that cannot be loaded.
				try { bundle = AssetBundle.CreateFromMemoryImmediate(client.GetByteArrayAsync(url).Result); }
				catch (AggregateException) { bundle = null; }
			}
		}
		else
		{
			bundle = AssetBundle.CreateFromFile(Path.Combine(HdBundleConfigData.LocalBundleFolder, bundlePath));
		}

		// The name is not stored after a failure, so the next request tries the load again.
		if (bundle == null)
		{
			HdDebug.Assert(false, string.Format("Cannot load bundle {0} from {1}.", bundleName, bundlePath));
			return null;
		}

		loaded = new LoadedBundle();
		loaded.bundle = bundle;
		// The count starts at 0; LoadBundle raises it for the handle that asked.
		mBundles.Add(bundleName, loaded);
		return loaded;
	}
}
