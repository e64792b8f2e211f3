using UnityEngine;

/// <summary>
/// Tweens a label's outline out from nothing to a distance and colour; the curve decides how it
/// pulses.
/// </summary>
public class TweenLabelOutline : UITweener
{
    public Vector2 distance;
    public Color color;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        UILabel label = GetComponent<UILabel>();
        label.effectStyle = UILabel.Effect.Outline;
        label.effectDistance = distance * factor;
        label.effectColor = color.SetA(color.a * factor);
    }

    public static TweenLabelOutline Begin(GameObject go, float duration, Vector2 distance, Color color, OnFinished onFinished)
    {
        TweenLabelOutline tween = Begin<TweenLabelOutline>(go, duration);
        tween.distance = distance;
        tween.color = color;
        tween.onFinished = onFinished;
        return tween;
    }

    public static bool IsRunning(GameObject go)
    {
        TweenLabelOutline tween = go.GetComponent<TweenLabelOutline>();
        return tween != null && tween.enabled;
    }
}
