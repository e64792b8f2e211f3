/*
 * Reads typed attribute values from XML nodes. Each typed getter goes through GetString with a
 * null default, so a missing attribute fails the parse and yields the caller's default. AddItem
 * appends one attribute.
 */
using System;
using System.Globalization;
using System.Xml;

/// <summary>
/// Reads and writes the attributes of XML nodes. A missing or unreadable attribute gives the default.
/// </summary>
public static class HdXmlUtils
{
    public static string GetString(XmlNode node, string name)
    {
        return GetString(node, name, string.Empty);
    }

    public static string GetString(XmlNode node, string name, string defaultValue)
    {
        // Nodes without attributes, such as text nodes, have a null collection and give the
        // default.
        XmlAttribute attribute = node.Attributes == null ? null : node.Attributes[name];
        return attribute == null ? defaultValue : attribute.Value;
    }

    public static int GetInt(XmlNode node, string name, int defaultValue)
    {
        int value;
        // The invariant culture makes parsing independent of the device locale; a sign and
        // surrounding spaces are accepted, so " -12 " gives -12, while "3.5" gives the default.
        return int.TryParse(GetString(node, name, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
    }

    public static float GetFloat(XmlNode node, string name, float defaultValue)
    {
        float value;
        // The invariant culture means "1.5" always reads as one and a half, and "1,5" gives the
        // default.
        return float.TryParse(GetString(node, name, null), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
    }

    public static bool GetBool(XmlNode node, string name, bool defaultValue)
    {
        bool value;
        // bool.TryParse takes "true" or "false" in any letter case, so "1" gives the default.
        return bool.TryParse(GetString(node, name, null), out value) ? value : defaultValue;
    }

    /// <summary>
    /// Reads "min,max"; a single number gives both bounds. Both stay 0 when the attribute is missing.
    /// </summary>
    public static void GetFloatRange(XmlNode node, string name, out float min, out float max)
    {
        min = 0f;
        max = 0f;
        string text = GetString(node, name, null);
        if (string.IsNullOrEmpty(text))
        {
            return;
        }

        // "0.5,2" gives 0.5 and 2; "3" gives 3 and 3; any parts after the second are ignored.
        string[] parts = text.Split(',');
        min = float.Parse(parts[0], CultureInfo.InvariantCulture);
        max = parts.Length > 1 ? float.Parse(parts[1], CultureInfo.InvariantCulture) : min;
    }

    public static void AddItem(XmlNode node, XmlDocument xmlDoc, string name, string value)
    {
        XmlAttribute attribute = xmlDoc.CreateAttribute(name);
        attribute.Value = value;
        node.Attributes.Append(attribute);
    }
}
