using UnityEngine;

public class DestroyIfLowOrMidGeneration : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		// Anything below high generation is removed, so both low and mid tiers.
		if(!HdPlatform.Instance.IsHighGeneration()) {
			Destroy (gameObject);
		}
	}
}
