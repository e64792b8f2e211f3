/*
 * Shakes the scene camera with fixed arguments whenever an OnEffect message arrives.
 */
using UnityEngine;

public class ShakeCamera : MonoBehaviour {
    private void OnEffect() {
        Scene.Camera.Shake(2, 0.3f, 5, 2);
    }
}
