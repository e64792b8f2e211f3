/*
 * Stores a chosen mission popup type; its Awake and OnActivate handlers are empty.
 */
using UnityEngine;

public class ShowPopup : MonoBehaviour
{
	public MissionPopupType PopupType;
	
	public enum MissionPopupType
	{
		SurvivalBetweenWaves,		
	}
	
	private void Awake()
	{
	}

	private void OnActivate()
	{
	}
}
