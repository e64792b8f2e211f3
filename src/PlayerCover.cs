/*
 * Cover point that adds outside stand and raise places, a yaw constraint and a camera direction to
 * the base Cover. ReInit turns the inside character rotation by 130° when sitting and 160°
 * otherwise, mirrored by side. PostPlaceIn forces sitting on uncovered cover and derives an empty
 * OutStand presence from the resulting stance.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PlayerCover : Cover {
	public Presence outStand=Presence.Empty;
	public Presence outRaise=Presence.Empty;
	public float angleConstraintDirection=0;
	public float angleConstraintSpread=90;
	public float cameraAngleDirection=0;
	public float cameraMaxDistance=Mathf.Infinity;
	
	[SerializeField]
	bool m_isForPlayer = true;
	
	public bool startPoint=false;
	public bool shouldSitIfBroken=false;	
	
	[SerializeField]
	bool m_canTakeMelee=true;

	[SerializeField]
	Transform[] m_meleePoints;

	public override bool IsSittingIn () {
		// Also counts as sitting when shouldSitIfBroken is set and the cover is fully broken,
		// because && binds tighter than ||.
		return base.IsSittingIn() || shouldSitIfBroken && IsFullyBroken();
	}
	
	public Vector3 CameraForward() {
		return Quaternion.Euler(0, cameraAngleDirection, 0) * transform.forward;
	}
	
	public Vector2 GetAngleYConstraints(bool inWorld) {
		// Example: cover yaw 30, direction 10 and spread 90 in world space give (-5, 85). Local
		// space centres on 0 and gives (-45, 45).
		float angleY = inWorld?transform.rotation.eulerAngles.y + angleConstraintDirection:0;
		return new Vector2(angleY-angleConstraintSpread/2, angleY+angleConstraintSpread/2);
	}
	
	public Vector3 GetMeleePosition() {
		return Util.SamplePosition(outside.position);
	}
	
	public bool IsForPlayer() {
		return m_isForPlayer;
	}
	
	protected override void Awake () {
		base.Awake();
	}

	protected override Color GetColor () {
		return Color.green;
	}

	protected override void ReInit () {
		base.ReInit();
		
		float angle = IsSittingIn()?130:160;
		_insideCharacterRotation = inside.rotation * Quaternion.Euler(0, side==Side.Right?-angle:angle, 0);
	}
	
	protected override void FillOutPlaces () {
		places[Place.OutStand] = outStand;
		places[Place.OutRaise] = outRaise;

		base.FillOutPlaces();
	}

	protected override void PostPlaceIn () {
		if (!IsCovered())
			placeIn = PlaceIn.Sit;
		
		if (PresenceOfPlace(Place.OutStand)==Presence.Empty)
			places[Place.OutStand] = placeIn==PlaceIn.Stand?Presence.Covered:Presence.Passable;
		
		base.PostPlaceIn();
	}

	public bool CanTakeMelee {
		get {
			return m_canTakeMelee;
		}
	}
}
