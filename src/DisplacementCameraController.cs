using UnityEngine;

/// <summary>
/// Renders the blast waves' displacement into the blast wave effect's texture with a camera of its
/// own, switched on only while the effect shows.
/// </summary>
public class DisplacementCameraController : MonoBehaviour
{
    // No displacement: the middle of both axes.
    public static readonly Color CLEAR_COLOR = new Color(0.5f, 0.5f, 0f, 0f);

    private Camera _displacementCamera;

    public Camera displacementCamera
    {
        get
        {
            if (_displacementCamera == null)
            {
                GameObject go = new GameObject("DisplacementCamera");
                go.transform.parent = transform;
                _displacementCamera = go.AddComponent<Camera>();
                _displacementCamera.clearFlags = CameraClearFlags.SolidColor;
                _displacementCamera.backgroundColor = CLEAR_COLOR;
                _displacementCamera.enabled = false;
            }
            return _displacementCamera;
        }
    }

    public void SetTarget(RenderTexture target)
    {
        displacementCamera.targetTexture = target;
    }

    public void SetActive(bool active)
    {
        displacementCamera.enabled = active;
    }
}
