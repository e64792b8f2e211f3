/*
 * Keeps this script's GameObject alive when a new scene loads.
 */
using UnityEngine;

public class DontDestroy : MonoBehaviour {

	void Awake () {
		DontDestroyOnLoad (this.transform.gameObject);
	}
}
