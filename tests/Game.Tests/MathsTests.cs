/*
 * Covers the small numeric, enum, version, packing and hierarchy helpers that other systems build
 * on. Each test feeds known inputs and checks exact results, including rejected input: an unknown
 * comparison is logged, malformed versions are refused and an empty packing gives zero size. The
 * hierarchy checks span the frame that completes destruction.
 */
using UnityEngine;
using Xunit;

public class MathsTests : EngineTest
{
    [Fact]
    public void HdMathsClampsComparesSmoothsAndFindsPowersOfTwo()
    {
        Assert.Equal(5, HdMaths.Clamp(9, 1, 5));
        Assert.Equal(1, HdMaths.Clamp(-3, 1, 5));
        Assert.True(HdMaths.Compare(2, HdMaths.Comparison.LessThanOrEqualTo, 2));
        Assert.False(HdMaths.Compare(3f, HdMaths.Comparison.LessThan, 2f));
        Assert.True(HdMaths.Compare("b", HdMaths.Comparison.NotEqualTo, "a"));
        // Count is not a real comparison, so Compare returns false and logs it.
        Assert.False(HdMaths.Compare(1, HdMaths.Comparison.Count, 1));
        Assert.Contains("Unknown comparison 'Count'", Log);
        Assert.Equal(">=", HdMaths.getComparisonSysmbol(HdMaths.Comparison.GreaterThanOrEqualTo));
        // sineSmooth maps 0.5 to 0.5 and 1 to 1.
        Assert.Equal(0.5f, HdMaths.sineSmooth(0.5f), 5);
        Assert.Equal(1f, HdMaths.sineSmooth(1f), 5);
        Assert.True(HdMaths.isPowerOf2(64));
        Assert.False(HdMaths.isPowerOf2(6));
        // Zero is rejected as well as non-powers such as 6.
        Assert.False(HdMaths.isPowerOf2(0));
    }

    [Fact]
    public void AverageValueRollsOverItsLastValues()
    {
        var average = new AverageValue();
        // With a window of two, a single value is its own average. After 4, 6 and 8 the oldest
        // value drops out, giving (6+8)/2 = 7.
        average.Init(2);
        average.AddValue(4);
        Assert.Equal(4f, average.Average);
        average.AddValue(6);
        average.AddValue(8);
        Assert.Equal(7f, average.Average);
    }

    [Fact]
    public void FloatRangeGivesValuesInsideItsBounds()
    {
        var range = new FloatRange(2f, 3f);
        for (int i = 0; i < 50; i++)
        {
            Assert.InRange(range.GetRandomValue(), 2f, 3f);
        }
        // With equal bounds the one possible value, 2, is returned.
        range.Max = 2f;
        Assert.Equal(2f, range.GetRandomValue());
    }

    enum Colour { Red, Green, Blue = 7 }

    [Fact]
    public void EnumUtilsConvertsNamesAndNumbers()
    {
        // Name lookup ignores case. On failure the out value is the enum's default, Red.
        Assert.True(EnumUtils.stringToEnum("green", out Colour c));
        Assert.Equal(Colour.Green, c);
        Assert.False(EnumUtils.stringToEnum("Purple", out c));
        Assert.Equal(Colour.Red, c);
        // enumCount counts three names even though Blue is 7, and the array conversion writes an
        // undefined value as its number.
        Assert.Equal(3, EnumUtils.enumCount<Colour>());
        Assert.Equal(7, EnumUtils.enumToInt(Colour.Blue));
        Assert.Equal(Colour.Blue, EnumUtils.intToEnum<Colour>(7));
        Assert.Equal(new[] { "Red", "Blue", "9" }, EnumUtils.EnumArrayToStringArray(new[] { Colour.Red, Colour.Blue, (Colour)9 }));
    }

    [Fact]
    public void HdVersionParsesComparesAndEquals()
    {
        var v = new HdVersion();
        // A version needs exactly three numeric parts, and failed parses leave 1.10.0 in place.
        // Parts compare as numbers, so 1.10.0 is above 1.9.5.
        Assert.True(v.setFromString("1.10.0"));
        Assert.False(v.setFromString("1.x.2"));
        Assert.False(v.setFromString("1.2"));
        Assert.Equal("1.10.0", v.ToString());
        Assert.True(v > new HdVersion(1, 9, 5));
        Assert.True(v <= new HdVersion(1, 10, 0));
        Assert.True(v.Equals(new HdVersion(1, 10, 0)));
        // Equal versions hash alike, so a set finds one, and Equals with null is false.
        Assert.Contains(v, new System.Collections.Generic.HashSet<HdVersion> { new HdVersion(1, 10, 0) });
        Assert.False(v.Equals(null));
        Assert.True(v != new HdVersion(1, 10, 1));
    }

    [Fact]
    public void RectPackerFitsRectsIntoOneNormalisedSheet()
    {
        // The packed sheet comes out 95 by 127. Each rect is scaled into 0..1, so a 63-pixel rect
        // becomes 63/95 wide and 63/127 high.
        var rects = new[] { new Rect(0, 0, 63, 63), new Rect(0, 0, 63, 63), new Rect(0, 0, 31, 31) };
        RectPacker.Fit(rects, out int width, out int height);
        Assert.Equal(95, width);
        Assert.Equal(127, height);
        for (int i = 0; i < rects.Length; i++)
        {
            Assert.InRange(rects[i].xMax, 0f, 1f);
            Assert.InRange(rects[i].yMax, 0f, 1f);
            // Two rects are apart when one lies wholly to the left of, to the right of, above or
            // below the other, and every pair must be apart.
            for (int j = 0; j < i; j++)
            {
                bool apart = rects[i].xMin >= rects[j].xMax || rects[j].xMin >= rects[i].xMax
                    || rects[i].yMin >= rects[j].yMax || rects[j].yMin >= rects[i].yMax;
                Assert.True(apart);
            }
        }
        Assert.Equal(63f / 95f, rects[0].width, 5);
        Assert.Equal(63f / 127f, rects[0].height, 5);

        // An empty array gives a width of zero.
        RectPacker.Fit(new Rect[0], out width, out height);
        Assert.Equal(0, width);
    }

    [Fact]
    public void HdGameObjectUtilsNamesFindsAndDestroysChildren()
    {
        var root = new GameObject("Root");
        var panel = new GameObject("Panel");
        var button = new GameObject("Button");
        panel.transform.position = new Vector3(5, 0, 0);
        // AddChild keeps the panel's world position, so under a root at the origin its local x is
        // 5.
        HdGameObjectUtils.AddChild(root, panel);
        HdGameObjectUtils.AddChild(panel, button);
        Context context = button.AddComponent<Context>();

        Assert.Equal(new Vector3(5, 0, 0), panel.transform.localPosition);
        // A path joins names with '|', a component adds its type after a dot, and a null object
        // gives "<null>".
        Assert.Equal("Root|Panel|Button", HdGameObjectUtils.GetFullPath(button));
        Assert.Equal("Root|Panel|Button.Context", HdGameObjectUtils.GetFullPath(context));
        Assert.Equal("<null>", HdGameObjectUtils.GetFullPath((GameObject)null));
        // FindChild looks only at direct children, while FindChildRecursively searches the whole
        // subtree.
        Assert.Same(panel, HdGameObjectUtils.FindChild(root, "Panel"));
        Assert.Null(HdGameObjectUtils.FindChild(root, "Button"));
        Assert.Same(button, HdGameObjectUtils.FindChildRecursively(root, "Button"));

        // The children are detached at once, so the count is zero straight away. They are
        // destroyed only after a frame, and the root survives.
        HdGameObjectUtils.DestroyAllChildren(root);
        Assert.Equal(0, root.transform.childCount);
        Player.Run(1);
        Assert.True(button == null);
        Assert.False(root == null);
    }
}
