using UnityEngine;

[ExecuteInEditMode]
public class SetGlobalLightColor : MonoBehaviour {

	// Update is called once per frame
	void Update () {
        // Colour is premultiplied by intensity; shaders read it as global _MainLight.
        Shader.SetGlobalColor("_MainLight", light.color * light.intensity);
	}
}
