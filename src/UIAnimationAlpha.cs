using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fades the alpha of its object's widget from one value to another.
/// </summary>
public class UIAnimationAlpha : UIAnimation
{
    public float from;
    public float to = 1f;

    private List<UIWidget> _widgets = new List<UIWidget>();

    protected override void OnPlay()
    {
        _widgets.Clear();
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null)
        {
            _widgets.Add(widget);
        }
        OnUpdate(0f);
    }

    protected override void OnUpdate(float t)
    {
        foreach (UIWidget widget in _widgets)
        {
            widget.alpha = Mathf.Lerp(from, to, t);
        }
    }
}
