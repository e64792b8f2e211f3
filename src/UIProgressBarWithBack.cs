using UnityEngine;

/// <summary>
/// A progress bar over a back sprite that shows the whole range in a faint copy of the bar's colour.
/// </summary>
public class UIProgressBarWithBack : UIProgressBar
{
    public UISprite back;

    public override void SetColor(Color color)
    {
        base.SetColor(color);
        if (back != null)
        {
            back.color = color.SetA(color.a * 0.3f);
        }
    }
}
