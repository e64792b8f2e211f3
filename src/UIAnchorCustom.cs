/// <summary>
/// The sides and corners of a widget that elements are laid out against.
/// </summary>
public static class UIAnchorCustom
{
    public enum Side
    {
        TopLeft,
        Top,
        TopRight,
        Left,
        Center,
        Right,
        BottomLeft,
        Bottom,
        BottomRight,
    }
}
