using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One sample of the frame rate and the memory in use, taken when it is made.
/// </summary>
public class FPSMemRecord
{
	private float mTime = Time.realtimeSinceStartup;
	private string mLevel = Application.loadedLevelName;
	private float mFps = Time.deltaTime > 0f ? 1f / Time.deltaTime : 0f;
	private long mMemory = GC.GetTotalMemory(false);

	public IEnumerable<KeyValuePair<string, object>> Data()
	{
		yield return new KeyValuePair<string, object>("time", mTime);
		yield return new KeyValuePair<string, object>("level", mLevel);
		yield return new KeyValuePair<string, object>("fps", mFps);
		yield return new KeyValuePair<string, object>("memory", mMemory);
	}
}
