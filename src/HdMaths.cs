/*
 * Static helpers for generic comparisons, clamping, a sine ease curve and a power-of-two test.
 * Comparison names a relational operator that Compare evaluates on any IComparable and
 * getComparisonSysmbol renders as text.
 */
using UnityEngine;

/**
 * Maths utility class
 */
public static class HdMaths
{
    public enum Comparison
    {
        EqualTo = 0,
        NotEqualTo,
        LessThan,
        GreaterThan,
        LessThanOrEqualTo,
        GreaterThanOrEqualTo,
        /// <summary>
        /// Count sits past the last operator; it renders as "==" and falls into Compare's asserting
        /// default.
        /// </summary>
        Count,
    }

    public static T Clamp<T>(T value, T min, T max)
        where T : System.IComparable<T>
    {
        T result = value;
        if (value.CompareTo(max) > 0)
        {
            result = max;
        }

        // The min test runs last, so when min exceeds max the result is min: Clamp(5, 10, 0) gives
        // 10.
        if (value.CompareTo(min) < 0)
        {
            result = min;
        }

        return result;
    }

    public static string getComparisonSysmbol(HdMaths.Comparison function)
    {
        switch (function)
        {
            case HdMaths.Comparison.EqualTo:
                return "==";
            case HdMaths.Comparison.NotEqualTo:
                return "!=";
            case HdMaths.Comparison.LessThan:
                return "<";
            case HdMaths.Comparison.GreaterThan:
                return ">";
            case HdMaths.Comparison.LessThanOrEqualTo:
                return "<=";
            case HdMaths.Comparison.GreaterThanOrEqualTo:
                return ">=";
            default:
                return "==";
        }
    }

    public static bool Compare<T>(T left, Comparison comparison, T right)
        where T : System.IComparable<T>
    {
        // Only the sign of CompareTo is used, so implementations returning other magnitudes still
        // compare correctly.
        int result = left.CompareTo(right);     //-1: less than, 0: equal to, 1: greater than

        switch (comparison)
        {
            case Comparison.EqualTo:
                return result == 0;

            case Comparison.NotEqualTo:
                return result != 0;

            case Comparison.LessThan:
                return result < 0;

            case Comparison.GreaterThan:
                return result > 0;

            case Comparison.LessThanOrEqualTo:
                return result <= 0;

            case Comparison.GreaterThanOrEqualTo:
                return result >= 0;

            default:
                HdDebug.Assert(false, string.Format("Unknown comparison '{0}'.", comparison));
                return false;
        }
    }

    /// <summary>
    /// Eases 0..1 onto 0..1 along half a sine wave: the input maps to -PI/2..PI/2, so 0, 0.5 and 1
    /// give 0, 0.5 and 1, with the slope flattening at both ends; 0.25 gives about 0.146.
    /// </summary>
    public static float sineSmooth(float value)
    {
        //Start value
        float val = ((value * 2) - 1) * (Mathf.PI) / 2;
        //Solution
        float ss = Mathf.Sin(val);
        //Back to 0 - 1
        float solution = ((ss + 1) / 2);

        return solution;
    }

    /**
    * @access    public
    * @return     bool true : is power of 2.
    */
    public static bool isPowerOf2(int val)
    {
        // Counts set bits across all 32 positions, and exactly one set bit means a power of two,
        // so 0 gives false and 8 gives true.
        int cnt = 0;
        for (int i = 0, range = 32; i < range; i++)
        {
            if ((val & (1 << i)) != 0)
            {
                cnt++;
            }
        }
        return cnt == 1;
    }
}
