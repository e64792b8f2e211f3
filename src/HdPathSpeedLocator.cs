#region using
using UnityEngine;
#endregion

/// <summary>
/// This class provides a speed direction for a given location on a path.
/// </summary>
public class HdPathSpeedLocator: HdPathLocator
{
    #region Member Variables
	/// <summary>
	/// Designer specified speed at this location
	/// </summary>
	public float speedAtPoint = 3.0f;
	#endregion
}
