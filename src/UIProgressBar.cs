using UnityEngine;

/// <summary>
/// A bar sprite whose width shows a 0..1 value of barMaxWidth.
/// </summary>
public class UIProgressBar : MonoBehaviour
{
    public UISprite bar;
    public float barMaxWidth = 100f;

    private float _progressValue;

    public float progressValue
    {
        get { return _progressValue; }
        set
        {
            _progressValue = Mathf.Clamp01(value);
            UIUtil.SetWidth(bar, GetBarWidth());
        }
    }

    public virtual float GetBarWidth()
    {
        return barMaxWidth * _progressValue;
    }

    public virtual void SetColor(Color color)
    {
        bar.color = color;
    }
}
