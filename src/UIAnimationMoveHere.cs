using Interpolators;
using UnityEngine;

/// <summary>
/// Moves its object into where it stands now, from that place shifted by an offset.
/// </summary>
public class UIAnimationMoveHere : UIAnimation
{
    public Vector2 offset;

    private Vector3 _here;

    public UIAnimationMoveHere Setup(float offsetX, float offsetY, float delay, float duration, EasingType easingType)
    {
        offset = new Vector2(offsetX, offsetY);
        this.delay = delay;
        this.duration = duration;
        this.easingType = easingType;
        return this;
    }

    protected override void OnPlay()
    {
        _here = transform.localPosition;
        OnUpdate(0f);
    }

    protected override void OnUpdate(float t)
    {
        transform.localPosition = _here + (Vector3)(offset * (1f - t));
    }
}
