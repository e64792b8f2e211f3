/*
 * A component whose OnActivate message handler takes no action when received.
 */
using UnityEngine;

public class ShopOrExit : MonoBehaviour 
{	
	private void OnActivate()
	{
	}	
}
