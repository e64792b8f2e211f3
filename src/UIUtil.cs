using UnityEngine;

/// <summary>
/// UI helpers. A widget's size is its transform's local scale.
/// </summary>
public static class UIUtil
{
    public static float GetWidth(UIWidget widget)
    {
        return widget.cachedTransform.localScale.x;
    }

    public static float GetHeight(UIWidget widget)
    {
        return widget.cachedTransform.localScale.y;
    }

    public static void SetSize(UIWidget widget, float width, float height)
    {
        widget.cachedTransform.localScale = new Vector3(width, height, widget.cachedTransform.localScale.z);
    }

    public static void SetWidth(UIWidget widget, float width)
    {
        SetSize(widget, width, GetHeight(widget));
    }

    // The UI is laid out in screen pixels.
    public static float ScreenWidth()
    {
        return Screen.width;
    }

    public static string FormatHcCurrencyString(int amount)
    {
        return string.Format("{0} HC", amount);
    }
}
