namespace Interpolators
{
    /// <summary>
    /// Easing curves: Ease maps a 0..1 progress, and the Penner-style functions take time, start,
    /// change and duration.
    /// </summary>
    public static class Easing
    {
        public static float Ease(EasingType type, float t)
        {
            switch (type)
            {
                case EasingType.CubicOut:
                    return cubicOut(t, 0f, 1f, 1f);
                case EasingType.QuinticOut:
                    t -= 1f;
                    return t * t * t * t * t + 1f;
                default:
                    return t;
            }
        }

        public static float cubicOut(float t, float b, float c, float d)
        {
            t = t / d - 1f;
            return c * (t * t * t + 1f) + b;
        }
    }
}
