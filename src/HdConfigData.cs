/*
 * Reads three values from Config/HdConfig.xml the first time any property is read or written, and
 * keeps them in static fields for the rest of the run.
 */
using UnityEngine;

/// <summary>
/// The game's settings from Config/HdConfig: whether data comes from the content server, its address,
/// and the time server's.
/// </summary>
public static class HdConfigData
{
	private static bool sLoaded;
	private static bool sLoadDataFromServer;
	private static string sContentServerUrl;
	private static string sTimeServerUrl;

	public static bool LoadDataFromServer
	{
		get
		{
			Load();
			return sLoadDataFromServer;
		}
		set
		{
			// Loading before the assignment keeps a later first read from loading the file and
			// overwriting the value set here.
			Load();
			sLoadDataFromServer = value;
		}
	}

	public static string ContentServerUrl
	{
		get
		{
			Load();
			return sContentServerUrl;
		}
		set
		{
			Load();
			sContentServerUrl = value;
		}
	}

	public static string TimeServerUrl
	{
		get
		{
			Load();
			return sTimeServerUrl;
		}
		set
		{
			Load();
			sTimeServerUrl = value;
		}
	}

	private static void Load()
	{
		if (sLoaded)
		{
			return;
		}
		// The flag is set before the file is read, so a missing or unreadable file is tried only
		// once and leaves false and null.
		sLoaded = true;

		HdXmlReader reader = new HdXmlReader("Config/HdConfig.xml");
		if (reader.IsOkay)
		{
			sLoadDataFromServer = HdXmlUtils.GetBool(reader.GetDoc().DocumentElement, "loadDataFromServer", false);
			sContentServerUrl = HdXmlUtils.GetString(reader.GetDoc().DocumentElement, "contentServer", null);
			sTimeServerUrl = HdXmlUtils.GetString(reader.GetDoc().DocumentElement, "timeServer", null);
		}
	}
}
