using Interpolators;
using UnityEngine;

/// <summary>
/// Scales its object between two factors of the scale it had when the animation started.
/// </summary>
public class UIAnimationScaleRelative : UIAnimation
{
    public Vector2 from;
    public Vector2 to = Vector2.one;

    private Vector3 _original;

    public UIAnimationScaleRelative Setup(Vector2 from, Vector2 to, float delay, float duration, EasingType easingType)
    {
        this.from = from;
        this.to = to;
        this.delay = delay;
        this.duration = duration;
        this.easingType = easingType;
        return this;
    }

    protected override void OnPlay()
    {
        _original = transform.localScale;
        OnUpdate(0f);
    }

    protected override void OnUpdate(float t)
    {
        Vector2 factor = Vector2.Lerp(from, to, t);
        transform.localScale = new Vector3(_original.x * factor.x, _original.y * factor.y, _original.z);
    }
}
