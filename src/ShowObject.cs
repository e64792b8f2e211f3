/*
 * Activates the assigned object when an OnActivate message arrives.
 */
using UnityEngine;

public class ShowObject : MonoBehaviour
{
	public GameObject what;
    public float liveSpan = -1;
	
	private void Awake()
	{
	}

	private void OnActivate()
	{
		what.SetActive(true);
		// The default of -1 skips destruction; zero or more destroys it after liveSpan seconds.
		if (liveSpan >= 0) {
			Destroy(what, liveSpan);
		}
	}
}
