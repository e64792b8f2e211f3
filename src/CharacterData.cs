using UnityEngine;

/// <summary>
/// The scene references of a character prefab, assigned in the Unity inspector; subclasses add
/// those of their kind.
/// </summary>
public class CharacterData : MonoBehaviour
{
	public enum eCharacterType
	{
		Soldier,
		HunterKiller,
		SpiderTank,
		Turret,
	}
}
