using System.IO;

/// <summary>
/// Path and enum helpers.
/// </summary>
public static class HdUtils
{
	// "Sound/config.xml" gives "Sound/config"
	public static string GetFilePathWithoutExtension(string filePath)
	{
		return Path.ChangeExtension(filePath, null);
	}

	public static bool stringToEnum<T>(string strValue, out T enumValue)
	{
		return EnumUtils.stringToEnum(strValue, out enumValue);
	}
}
