#region using
using System;
using UnityEngine;
#endregion

/// <summary>
/// This class provides a facing direction for a given location on a path.
/// </summary>
public class HdPathRotationLocator: HdPathLocator
{
    /// <summary>
    /// Gets the forward direction of the locator in world space
    /// </summary>
    public Vector3 Direction
    {
        // Column 2 of localToWorld is the local Z axis in world space. It includes the object's
        // scale, so it is not always unit length.
        get
        {
            // The direction is the local forward axis
            return gameObject.transform.localToWorldMatrix.GetColumn(2);
        }
    }

    /// <summary>
    /// Draw the directional vector
    /// </summary>
    public override void OnDrawGizmos() 
	{
        // Two lines rotated 25 degrees either side of forward around the world Y axis draw an
        // arrowhead. Normalizing removes the effect of the transform's scale on their length.
        Vector3 verticalB1 = Quaternion.Euler(0f, -25f, 0f) * Direction;
        verticalB1.Normalize();
        Vector3 verticalB2 = Quaternion.Euler(0f, 25f, 0f) * Direction;
        verticalB2.Normalize();

        // Forward Vectors
        Singleton<DebugRenderer>.Instance.Line3d(this.transform.position, this.transform.position + (verticalB1 * 1.0f), Color.yellow);
        Singleton<DebugRenderer>.Instance.Line3d(this.transform.position, this.transform.position + (verticalB2 * 1.0f), Color.yellow);

		base.OnDrawGizmos();		
	}
}
