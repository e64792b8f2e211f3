/*
 * Moves its object by setting its local position, each frame, to the point between from and to
 * that UIAnimation's eased factor picks.
 */
using Interpolators;
using UnityEngine;

/// <summary>
/// Moves its object from one local position to another.
/// </summary>
public class UIAnimationMoveAbsolute : UIAnimation
{
    public Vector3 from;
    public Vector3 to;

    public UIAnimationMoveAbsolute Setup(Vector3 from, Vector3 to, float delay, float duration, EasingType easingType)
    {
        this.from = from;
        this.to = to;
        this.delay = delay;
        this.duration = duration;
        this.easingType = easingType;
        return this;
    }

    protected override void OnUpdate(float t)
    {
        // With from (0,0,0), to (10,0,0) and t 0.5 the object stands at (5,0,0).
        transform.localPosition = Vector3.Lerp(from, to, t);
    }
}
