/*
 * Helicopter route waypoint in a transform hierarchy, drawn in the editor as a sphere of radius
 * precision, coloured by role and linked to its parent place.
 */
using UnityEngine;

public class HelicopterPlace : MonoBehaviourExt {
	
	public float precision=1;
	
	public bool attackPoint=false;
	public bool loopPoint=false;
	
	public float speed=5;
	
	/// <summary>
	/// A non-loop place counts as a route start when a loop point exists in its own hierarchy.
	/// </summary>
	public bool isStartRoutePoint { get {
		if (loopPoint) return false;
		HelicopterPlace[] places = GetComponentsInChildren<HelicopterPlace>();
		foreach(var place in places){
			if (place.loopPoint) return true;
		}
		return false;
	} }
	
	/// <summary>
	/// GetComponentsInChildren includes this object, so a loop point returns itself, and with no
	/// loop point below, this place is returned.
	/// </summary>
	public HelicopterPlace loopPlace { get {
		HelicopterPlace[] places = GetComponentsInChildren<HelicopterPlace>();
		foreach(var place in places){
			if (place.loopPoint) return place;
		}
		return this;
	} }
	
	SphereCollider _trigger;
	
	void Awake () {
		
	}
	
	void OnDrawGizmos() {
		HelicopterPlace parent  = transform.parent==null?null:transform.parent.GetComponent<HelicopterPlace>();
		Gizmos.color = attackPoint?new Color(1,0,0,0.5f):isStartRoutePoint?new Color(0,1,0,0.5f):new Color(0,0,1,0.5f);
		if (parent) Gizmos.DrawLine(transform.position, parent.transform.position);
		Gizmos.DrawSphere(transform.position, precision);
	}
}
