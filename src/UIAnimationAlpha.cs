using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fades the alpha of its object's widget, the widgets added to it and, when animateChildren is on,
/// the widgets below it; with multiplyOriginal each widget's own alpha is scaled instead of replaced.
/// </summary>
public class UIAnimationAlpha : UIAnimation
{
    public float from;
    public float to = 1f;
    public bool animateChildren = true;
    public bool multiplyOriginal;

    private List<UIWidget> _added = new List<UIWidget>();
    private List<UIWidget> _widgets = new List<UIWidget>();
    private List<float> _originals = new List<float>();

    public UIAnimationAlpha Setup(float from, float to, float delay, float duration)
    {
        this.from = from;
        this.to = to;
        this.delay = delay;
        this.duration = duration;
        return this;
    }

    public void AddWidget(UIWidget widget)
    {
        _added.Add(widget);
    }

    protected override void OnPlay()
    {
        _widgets.Clear();
        _widgets.AddRange(_added);
        if (animateChildren)
        {
            _widgets.AddRange(GetComponentsInChildren<UIWidget>());
        }
        else if (GetComponent<UIWidget>() != null)
        {
            _widgets.Add(GetComponent<UIWidget>());
        }

        _originals.Clear();
        foreach (UIWidget widget in _widgets)
        {
            _originals.Add(widget.alpha);
        }
        OnUpdate(0f);
    }

    protected override void OnUpdate(float t)
    {
        float alpha = Mathf.Lerp(from, to, t);
        for (int i = 0; i < _widgets.Count; ++i)
        {
            _widgets[i].alpha = multiplyOriginal ? _originals[i] * alpha : alpha;
        }
    }
}
