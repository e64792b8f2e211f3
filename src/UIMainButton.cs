using UnityEngine;

/// <summary>
/// The game's main button, coloured by its style from the UI colours.
/// </summary>
public class UIMainButton : UISimpleButton
{
    public enum Style
    {
        Normal,
        Friendly,
        Negative,
    }

    private Style _style;

    public Style style
    {
        get { return _style; }
        set
        {
            _style = value;
            UIColors colors = Main.Instance.Nui.colors;
            if (background != null)
            {
                background.color = value == Style.Friendly ? colors.mainButtonPositive : value == Style.Negative ? colors.mainButtonNegative : colors.mainButtonNormal;
            }
        }
    }

    // A currency icon and its amount
    public void SetText(string icon, string value)
    {
        SetText(icon + " " + value);
    }

    /// <summary>
    /// Fades the button in after the delay.
    /// </summary>
    public void PlayAppearAnimation(float delay)
    {
        gameObject.AddComponent<UIAnimationAlpha>().Setup(0f, 1f, delay, 0.3f).Play();
    }
}
