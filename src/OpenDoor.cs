/*
 * Opens the assigned door when this object receives an OnActivate message.
 */
using UnityEngine;

public class OpenDoor : MonoBehaviour 
{
    public ManualDoor door;

    private void OnActivate()
	{
		door.Open();
	}
}
