using System;

/// <summary>
/// Marks a field that holds a localisation key rather than the text itself.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class LocalizeAttribute : Attribute
{
}
