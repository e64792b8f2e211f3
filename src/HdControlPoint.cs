using UnityEngine;

/// <summary>
/// Marks a path point's "Prev" or "Next" control point.
/// </summary>
public class HdControlPoint : MonoBehaviour
{
}
