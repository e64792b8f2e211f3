#region using
using System;
using UnityEngine;
#endregion

/// <summary>
/// Represents a point / position used to create a PathNode. Used for designer convenience's sake
/// </summary>
public class HdPathPoint : MonoBehaviour
{
	#region Member Variables
	public bool snapToGround;
	private GameObject mPrevPoint;
	private GameObject mNextPoint;
	protected bool drawPoint = true;
	#endregion

	#region Properties
	public bool DrawPoint 
	{
	    get
	    {
	        return drawPoint;
	    }
	    set
	    {
	        drawPoint = value;
	    }
	}
	#endregion
	
	#region Member Functions

	/// <summary>
	/// Caches references to the HVR objects
	/// </summary>
	private void SetControlPoints()
	{
		// GetComponentsInChildren includes this object's own Transform and every descendant. If
		// several children share a handle name, the last one found is kept.
		foreach( Transform child in gameObject.GetComponentsInChildren<Transform>() )
		{
			if( child.name == "Prev" )
			{
				mPrevPoint = child.gameObject;
			}
			else if( child.name == "Next" )
			{
				mNextPoint = child.gameObject;
			}
		}
	}

	/// <summary>
	/// Called automatically when the MonoBehaviour class is destroyed
	/// </summary>
	private void OnDestroy()
	{
		// Destroy the HVR's as well so they don't orhane outside of the path.
		if( mPrevPoint != null )
		{
			// The handles are children of this point, so they are destroyed with it. Destroy is
			// deferred until the end of the frame.
			GameObject.Destroy( mPrevPoint );
		}
		if( mNextPoint != null )
		{
			GameObject.Destroy( mNextPoint );
		}

		mPrevPoint = null;
		mNextPoint = null;
	}

	/// <summary>
	/// Called automatically by Unity when it is time to render in the path
	/// </summary>
	private void OnDrawGizmos()
	{
        // Only draw the gizmos if the flag is true.
        if (!Globals.sDrawGizmos)
        {
            return;
        }

		// Cache the handle vector nodes if they are NULL
		if( mPrevPoint == null || mNextPoint == null )
		{
			// The handle references are private and not serialized, so they are empty after a
			// reload. They are found again by the child names "Prev" and "Next".
			SetControlPoints();
		}

		// The scale / drawing is determined by the parent path component that we're part of.
        if( transform.parent != null )
		{
		    HdPath path = transform.parent.GetComponent(typeof(HdPath)) as HdPath;
            if (path != null)
            {
                if( path.mDrawGizmos && drawPoint)
                {
                    Gizmos.DrawIcon(transform.position, "/PathImages/PathPoint.png");

                    // Show the control vectors as well.
                    if(path.mDrawControlPoints && mNextPoint != null && mPrevPoint != null)
                    {
                        // The handles are placed mirrored about the point, so this single line
                        // runs through the point and shows both handles.
                        Singleton<DebugRenderer>.Instance.Line3d(mNextPoint.transform.position, mPrevPoint.transform.position, Color.red);
                    }
                }
            }
		}
	}

    /// <summary>
    /// Called automatically by unity when it is time to render the in the editor when the gameobject is selected
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        // Only draw the gizmos if the flag is true.
        if (!Globals.sDrawGizmos)
        {
            return;
        }

        // Snap to ground if we're set to
        if( snapToGround )
        {
            // Snapping only happens while the point is selected in the editor and gizmos are
            // enabled.
            transform.position = Util.SamplePosition( transform.position );
        }
    }

	/// <summary>
    /// Sets the magnitude and direction of the control points.
	/// </summary>
	/// <param name="magnitude">How long the lines will be</param>
	/// <param name="direction">What direction the lines are going</param>
    public void SetControlPointsMagnitudeAndDirection(float magnitude, Vector3 direction)
	{
		// Cache the handle vector nodes if they don't exist or are null.
		if( mPrevPoint == null || mNextPoint == null )
		{
			SetControlPoints();
		}

		// Make sure we have valid children.
		if( mPrevPoint == null )
		{
			// New handles are given the names SetControlPoints searches for, so later lookups find
			// them again.
			mPrevPoint = new GameObject( "Prev" );
			mPrevPoint.AddComponent<HdControlPoint>();
			mPrevPoint.transform.parent = transform;
        }
		if( mNextPoint == null )
		{
			mNextPoint = new GameObject( "Next" );
			mNextPoint.AddComponent<HdControlPoint>();
			mNextPoint.transform.parent = transform;
		}

		// Puts the control points at the end of the given magnitudes
        mPrevPoint.transform.position = transform.position - (magnitude * direction);
        mNextPoint.transform.position = transform.position + (magnitude * direction);
	}

    /// <summary>
    /// Sets the position of both control points by positioning the other control point. 
    /// </summary>
    /// <param name="controlPoint">Control point to move (position does not change)</param>
    /// <param name="vectorToFootPoint">The vector to the foot point. (from the path point, not the control point)</param>
    public void SetPositionOfOther(HdControlPoint controlPoint, Vector3 vectorToFootPoint)
    {
        // Normalizing means only the stored handle distance sets how far the other handle sits. A
        // zero vector stays zero and puts that handle on the point.
        vectorToFootPoint.Normalize();
        Vector3 vectorPathPointToMotherControlPoint = transform.position;

		// Cache the handle vector nodes if they are NULL
		if( mPrevPoint == null || mNextPoint == null )
		{
			SetControlPoints();
		}

        // When Prev is the one being dragged, Next is placed along the given vector at Prev's
        // current distance. For example, Prev 3 units away with vector (0,0,1) puts Next at point
        // + (0,0,3).
        if (controlPoint.name == "Prev")
        {
            Vector3 vectorPathPointToMoveablePoint = transform.position - mPrevPoint.transform.position;
            float magnitude = vectorPathPointToMoveablePoint.magnitude;
            mNextPoint.transform.position = vectorPathPointToMotherControlPoint + (vectorToFootPoint * magnitude);
        }
        else
        {
            float magnitude = (transform.position - mNextPoint.transform.position).magnitude;
            mPrevPoint.transform.position = vectorPathPointToMotherControlPoint + (vectorToFootPoint * magnitude);
        }
    }
	#endregion
}
