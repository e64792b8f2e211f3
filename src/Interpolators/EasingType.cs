/*
 * Curves for Easing.Ease; Linear returns the progress unchanged.
 */
namespace Interpolators
{
    public enum EasingType
    {
        Linear,
        CubicOut,
        QuinticOut,
    }
}
