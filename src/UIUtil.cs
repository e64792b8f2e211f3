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

    public const string HcSymbol = "HC";
    public static readonly Color HcColor = new Color(1f, 0.84f, 0f, 1f);

    // NGUI's colour tag, e.g. [ff8000]
    public static string ToNGUIString(Color color)
    {
        return string.Format("[{0:x2}{1:x2}{2:x2}]", Mathf.RoundToInt(Mathf.Clamp01(color.r) * 255), Mathf.RoundToInt(Mathf.Clamp01(color.g) * 255), Mathf.RoundToInt(Mathf.Clamp01(color.b) * 255));
    }

    // The currency's glyph in the UI font: "hard", "soft" or "rp"
    public static string FormatCurrencyIconFromFont(string currency)
    {
        return currency == "hard" ? HcSymbol : currency == "soft" ? "SC" : "RP";
    }

    // An amount with thousands separators, e.g. 12,500
    public static string FormatValueForCurrency(int amount, string currency)
    {
        return amount.ToString("#,0", System.Globalization.CultureInfo.InvariantCulture);
    }

    public static string FormatCurrencyString(int amount, string currency, bool withIcon)
    {
        string value = FormatValueForCurrency(amount, currency);
        return withIcon ? value + " " + FormatCurrencyIconFromFont(currency) : value;
    }

    public static string FormatHcCurrencyString(int amount)
    {
        return FormatHcCurrencyString(amount, true);
    }

    public static string FormatHcCurrencyString(int amount, bool withIcon)
    {
        return FormatCurrencyString(amount, "hard", withIcon);
    }

    public static string FormatScCurrencyString(int amount, bool withIcon)
    {
        return FormatCurrencyString(amount, "soft", withIcon);
    }

    public static string FormatRpCurrencyString(int amount, bool withIcon)
    {
        return FormatCurrencyString(amount, "rp", withIcon);
    }

    public static string GetAmmoName(WeaponData.AmmoType ammoType)
    {
        return Singleton<HdLocalizationManager>.Instance.Localize("ammo_name_" + ammoType);
    }

    // A sprite one pixel narrower does not pick up its atlas neighbours at its edges.
    public static void FixSpriteBleedingByMakingWidthSmallerOnOnePixel(UISprite sprite)
    {
        SetWidth(sprite, GetWidth(sprite) - 1f);
    }
}
