using UnityEngine;

/// <summary>
/// Log lines tagged with the system they come from.
/// </summary>
public static class DebugLog
{
	public enum Type
	{
		System,
		Message,
		Network,
		Store,
		Analytics,
		Advertizing,
	}

	public static void Print(string text)
	{
		Print(Type.Message, text);
	}

	public static void Print(Type type, string text)
	{
		Debug.Log(string.Format("[{0}] {1}", type, text));
	}
}
