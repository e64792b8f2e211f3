/*
 * Extends CharacterData with GameObject references to this character's three propellers, head, two
 * weapons, dying smoke and two smoke points.
 */
using UnityEngine;

public class HunterKillerData : CharacterData
{
	public GameObject _leftPropeller;
	public GameObject _rightPropeller;
	public GameObject _backPropeller;
	public GameObject _head;
	public GameObject _leftWeapon;
	public GameObject _rightWeapon;
	public GameObject _dyingSmoke;
	public GameObject _leftSmokePoint;
	public GameObject _rightSmokePoint;
}
