/*
 * Holds the lookup tables read from the file map: the bundle that owns each asset file, and the
 * path of each bundle. OnDataLoaded parses the JSON text asset, then sets the loaded flag that
 * BundleManager.IsReady checks. The getters return null for unknown keys.
 */
using System.Collections.Generic;
using System.Text;
using JsonFx.Json;
using UnityEngine;

public class HdBundleMapData
{
    private Dictionary<string, string> mBundleMap;
    private Dictionary<string, string> mBundlePathDict;
    private bool mIsLoaded;

    public HdBundleMapData()
    {
        mBundleMap = new Dictionary<string, string>();
        mBundlePathDict = new Dictionary<string, string>();
        mIsLoaded = false;
    }
	
    public string GetBundlePath(string bundleName)
    {
		string path = null;
		// A null name returns null before reaching TryGetValue, which would throw on a null key.
		if(bundleName == null || !mBundlePathDict.TryGetValue(bundleName, out path))
		{
			return null;
		}
		return path;
    }

    public string GetOwningBundle(string filePath)
	{
		string bundleName = null;
        // File keys are stored lowercased, so any casing of the path matches.
        if(!mBundleMap.TryGetValue(filePath.ToLower(), out bundleName))
        {
            return null;
		}
		return bundleName;
	}

    public List<string> GetFileList()
    {
        return mBundleMap == null ? null : new List<string>(mBundleMap.Keys);
	}

    public List<string> GetBundleList()
    {
        return mBundleMap == null ? null : new List<string>(mBundleMap.Values);
    }

    public void OnDataLoaded(object data, string filePath)
	{
        TextAsset textAsset = data as TextAsset;
        HdDebug.Assert(textAsset != null);

        LoadedFromJson(textAsset.bytes);
        // Set only after parsing, so IsReady stays false until both tables are filled.
        mIsLoaded = true;
    }

    public bool IsLoaded()
    {
        return mIsLoaded;
    }

    /// <summary>
    /// Expects an object with "files", mapping file path to bundle name, and "paths", mapping
    /// bundle name to path. Values are stored through ToString.
    /// </summary>
    private bool LoadedFromJson(byte[] bytes)
	{
		string jsonString = Encoding.UTF8.GetString(bytes);
        JsonReaderSettings jsonSetting = new JsonReaderSettings();
        jsonSetting.AllowNullValueTypes = true;

        var jsonReader = new JsonReader(jsonString, jsonSetting);
        Dictionary<string, object> readJson = jsonReader.Deserialize() as Dictionary<string, object>;
        HdDebug.Assert(readJson != null);

        Dictionary<string, object> filesInJson = readJson["files"] as Dictionary<string, object>;
        HdDebug.Assert(filesInJson != null);
        foreach (KeyValuePair<string, object> item in filesInJson)
		{
			// Keys that differ only in case collapse to one entry, and the first one read wins.
			if(mBundleMap.ContainsKey(item.Key.ToLower()))
            {
                continue;
            }
            mBundleMap.Add(item.Key.ToLower(), item.Value.ToString());
		}

        Dictionary<string, object> pathDictInJson = readJson["paths"] as Dictionary<string, object>;
        HdDebug.Assert(pathDictInJson != null);
        foreach (KeyValuePair<string, object> item in pathDictInJson)
        {
            // Dictionary.Add throws if two bundle names lowercase to the same key.
            mBundlePathDict.Add(item.Key.ToLower(), item.Value.ToString());
		}

		return true;
	}
}
