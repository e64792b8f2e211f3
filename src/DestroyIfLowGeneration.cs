using UnityEngine;

public class DestroyIfLowGeneration : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		// This is checked once at start. A later change of platform tier has no effect.
		if(HdPlatform.Instance.IsLowGeneration()) {
			Destroy (gameObject);
		}
	}
}
