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

    /// <summary>
    /// Fades the button's background and label in.
    /// </summary>
    public void PlayAppearAnimation()
    {
        if (background != null)
        {
            UIAnimationAlpha alpha = background.gameObject.AddComponent<UIAnimationAlpha>();
            alpha.duration = 0.3f;
            alpha.Play();
        }
        if (textLabel != null)
        {
            UIAnimationAlpha alpha = textLabel.gameObject.AddComponent<UIAnimationAlpha>();
            alpha.duration = 0.3f;
            alpha.Play();
        }
    }
}
