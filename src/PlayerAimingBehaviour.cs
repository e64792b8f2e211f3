/*
 * Computes a weapon sway offset from the equipped weapon's sway settings. The constructor and
 * ChangedWeapon read those settings from Main, and Update recomputes SwayAngles from the game time
 * and a zoom amount.
 */
using UnityEngine;

public class PlayerAimingBehaviour
{
	private float mSpeed;
	private float mDistance;
	private float mZoomDistance;
	
	private Vector3 mSwayAngles = Vector3.zero; 
	
	public PlayerAimingBehaviour ()
	{	
		WeaponData data = Main.Instance.PlayerInfo.weapons.GetEquippedWeaponData();
        mDistance = data.swayDistance;
        mSpeed = data.swaySpeed;
        mZoomDistance = data.swayZoomDistance;
	}
	
	
	
	public void Update(float zoom)
	{
		// Lerp clamps zoom to 0..1; a distance of 2 and a zoom distance of 1 at zoom 0.5 give 1.5.
		// The Y term uses time alone, and only the X term is scaled by the speed.
		float distance =	Mathf.Lerp(mDistance, mZoomDistance, zoom);
		float currentTime =	Time.time;
		float YRotation=	Mathf.Sin(currentTime) * distance;
		float XRotation=	Mathf.Cos(currentTime * mSpeed) * distance;
		
		mSwayAngles =		new Vector3(XRotation, YRotation, 0);
	}
	
	
	
	public void ChangedWeapon(Weapon weapon)
	{
		// Reads the currently equipped weapon rather than its argument, so it must be called after
		// the equipment has changed.
		WeaponData data = Main.Instance.PlayerInfo.weapons.GetEquippedWeaponData();
		mDistance = 		data.swayDistance;
		mSpeed =			data.swaySpeed;
		mZoomDistance =		data.swayZoomDistance;
	}
	
	
	
	public Vector3 SwayAngles
	{
		get { return mSwayAngles; }
	}
}
