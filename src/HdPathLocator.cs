using UnityEngine;

/// <summary>
/// A marker on a path, under the path's "Locators" child. Init places it on the path at its path
/// time, 0 at the start to 1 at the end.
/// </summary>
public class HdPathLocator : MonoBehaviour
{
    public float pathTime;

    public HdPath Path { get; private set; }

    public virtual void Init(HdPath path)
    {
        Path = path;
        transform.position = path.GetPointAt(Mathf.Clamp01(pathTime));
    }

    public virtual void OnDrawGizmos()
    {
        Gizmos.DrawSphere(transform.position, 0.25f);
    }
}
