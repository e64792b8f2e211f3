/*
 * Holds a three-part version number (major.minor.micro) that can be parsed from a dotted string
 * and compared by value. The private compare method ranks major first, then minor, then micro.
 * Equals and all six comparison operators go through compare, so equality and ordering always
 * agree. GetHashCode is built from the same three parts, so it stays consistent with Equals.
 */
using UnityEngine;
using System;

public class HdVersion
{
    /// <summary>
    /// Default constructor
    /// </summary>
    public HdVersion()
    {
        mMajor = 0;
        mMinor = 0;
        mMicro = 0;
    }
    public HdVersion(int major, int minor, int micro)
    {
        mMajor = major;
        mMinor = minor;
        mMicro = micro;
    }
    ~HdVersion()
    {
    }

    /// <summary>
    /// Succeeds only for exactly three dot-separated integers: "1.2.3" sets 1, 2 and 3, while "1.2"
    /// or "1.x.3" returns false. The fields are written only after all three tokens parse, so a
    /// failed call leaves the current version unchanged.
    /// </summary>
    public bool setFromString(string version)
    {
        string[] VersionArray = version.Split(new char[] { '.' });
        int NumTokens = VersionArray.Length;
        if (NumTokens != 3)
        {
            return false;
        }

        int[] intVersion = new int[NumTokens];
        for (int i = 0; i < NumTokens; ++i)
        {
            if (!int.TryParse(VersionArray[i], out intVersion[i]))
            {
                return false;
            }
        }
        mMajor = intVersion[0];
        mMinor = intVersion[1];
        mMicro = intVersion[2];

        return true;
    }
    /////////////////////////////////
    //        public methods
    /////////////////////////////////

    public override bool Equals(object obj)
    {
        // returns false both if object is null or not an HdVersion object
        HdVersion rhs = obj as HdVersion;
        // Casting to object makes this a reference null check rather than a call to the overloaded
        // ==, which would run compare on a null argument.
        if ((object)rhs == null)
        {
            return false;
        }

        return HdVersion.compare(this, rhs) == 0;
    }

    public override int GetHashCode()
    {
        // Built from the three parts, so equal versions give equal hashes.
        return (mMajor * 397 + mMinor) * 397 + mMicro;
    }

    public override String ToString()
    {
        return String.Format("{0}.{1}.{2}", mMajor, mMinor, mMicro);
    }

    /////////////////////////////////
    //       property accessors
    /////////////////////////////////
    public int major
    {
        get
        {
            return mMajor;
        }
    }

    public int minor
    {
        get
        {
            return mMinor;
        }
    }

    public int micro
    {
        get
        {
            return mMicro;
        }
    }

    /////////////////////////////////
    //        public operators
    /////////////////////////////////
    private static int compare(HdVersion left, HdVersion right)
    {
        // A lower component is checked only when the higher ones are equal. For example, 1.9.9
        // against 2.0.0 returns -1 at the major step, before minor is looked at.
        if (left.major < right.major)
        {
            return -1;
        }
        else if (left.major > right.major)
        {
            return 1;
        }

        if (left.minor < right.minor)
        {
            return -1;
        }
        else if (left.minor > right.minor)
        {
            return 1;
        }

        if (left.micro < right.micro)
        {
            return -1;
        }
        else if (left.micro > right.micro)
        {
            return 1;
        }

        return 0;
    }
    public static bool operator <(HdVersion left, HdVersion right)
    {
        return compare(left, right) < 0;
    }
    public static bool operator <=(HdVersion left, HdVersion right)
    {
        return (compare(left, right) <= 0);
    }
    public static bool operator >(HdVersion left, HdVersion right)
    {
        return compare(left, right) > 0;
    }
    public static bool operator >=(HdVersion left, HdVersion right)
    {
        return (compare(left, right) >= 0);
    }
    /// <summary>
    /// This compares values, not references, so two separate instances that both hold 1.2.3 are
    /// equal.
    /// </summary>
    public static bool operator ==(HdVersion left, HdVersion right)
    {
        return compare(left, right) == 0;
    }
    public static bool operator !=(HdVersion left, HdVersion right)
    {
        return !(compare(left, right) == 0);
    }

    /////////////////////////////////
    //     member variables
    /////////////////////////////////
    private int mMajor;
    private int mMinor;
    private int mMicro;
}
