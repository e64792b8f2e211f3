using System;

/// <summary>
/// Class for utility functions for enums, because some functions are not yet supported by Unity engine.
/// </summary>
public static class EnumUtils
{
	public static bool stringToEnum<T>(string strValue, out T enumValue)
	{
		try
		{
			// Matching ignores case. A numeric string such as "7" also parses, even when no member
			// has that value.
			enumValue = (T)Enum.Parse(typeof(T), strValue, true);
		}
		catch(ArgumentException)
		{
			// Unknown, empty or null names land here, since ArgumentNullException is an
			// ArgumentException.
			enumValue = default(T);
			return false;
		}
		return true;
	}

    public static int enumCount<T>()
    {
        // Counts names, not distinct values, so two names sharing one value count twice.
        return Enum.GetNames(typeof(T)).Length;
    }

	/// <summary>
	/// Takes an enum value and returns an integer value
	/// If the conversion fails, returns zero
	/// </summary>
	/// <usage>int intValue = EnumUtils.enumToInt<eEnumName>(enumValue);</usage>
	/// <usage>EnumUtils.enumToInt<eEnumName>(enumValue, out intValue);</usage>
	public static int enumToInt<T>(T enumValue)
	{
		int intValue = Convert.ToInt32(enumValue);
		return intValue;
	}

	/// <summary>
	/// Takes an enum value and returns an integer value
	/// Returns true or false if the conversion was successful or not
	/// </summary>
	/// <usage>int intValue = EnumUtils.enumToInt<eEnumName>(enumValue);</usage>
	/// <usage>EnumUtils.enumToInt<eEnumName>(enumValue, out intValue);</usage>
	public static bool enumToInt<T>(T enumValue, out int intValue)
	{
		try
		{
			intValue = Convert.ToInt32(enumValue);
		}
		catch (ArgumentException)
		{
			intValue = 0;
			return false;
		}
		return true;
	}

	/// <summary>
	/// Takes an integer value and returns the corresponding enum value if it exists.
	/// If the conversion fails, returns default value of enum.
	/// </summary>
	/// <usage>eEnumName enumValue = EnumUtils.intToEnum<eEnumName>(intValue);</usage>
	/// <usage>EnumUtils.intToEnum<eEnumName>(intValue, out enumValue);</usage>
	public static T intToEnum<T>(int intValue)
	{
		// Any int is accepted without checking that a member exists. For example, 99 yields an
		// enum holding 99.
		return (T)Enum.ToObject(typeof(T), intValue);
	}

	/// <summary>
	/// Takes an integer value and returns the corresponding enum value if it exists.
	/// Returns true or false if the conversion was successful or not
	/// </summary>
	/// <usage>eEnumName enumValue = EnumUtils.intToEnum<eEnumName>(intValue);</usage>
	/// <usage>EnumUtils.intToEnum<eEnumName>(intValue, out enumValue);</usage>
	public static bool intToEnum<T>(int intValue, out T enumValue)
	{
		try
		{
			// Enum.ToObject does not check members, so an int that matches none still returns
			// true.
			enumValue = (T)Enum.ToObject(typeof(T), intValue);
		}
		catch (ArgumentException)
		{
			enumValue = default(T);
			return false;
		}
		return true;
	}
	
	public static string[] EnumArrayToStringArray<T>(T[] input)
	{
		string[] result = new string[input.Length];
		int index = 0;
		foreach(T item in input)
		{
			// Values with no matching name become their digits.
			result[index++] = item.ToString();
		}
		return result;
	}
}
