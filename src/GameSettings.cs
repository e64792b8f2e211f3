using System.Collections.Generic;
using System.Globalization;
using System.Xml;

/// <summary>
/// The game's tunable settings by name, from Config/Settings.xml:
/// &lt;settings&gt;&lt;setting name="fury_per_pve" value="1"/&gt;&lt;/settings&gt;
/// A setting that is missing or does not read as the type asked for gives null.
/// </summary>
public class GameSettings
{
    public const string Path = "Config/Settings.xml";

    private Dictionary<string, string> _values = new Dictionary<string, string>();

    public static GameSettings Load()
    {
        GameSettings settings = new GameSettings();
        HdXmlReader reader = new HdXmlReader(Path);
        if (reader.IsOkay)
        {
            foreach (XmlNode node in reader.GetDoc().DocumentElement.SelectNodes("setting"))
            {
                settings._values[HdXmlUtils.GetString(node, "name")] = HdXmlUtils.GetString(node, "value");
            }
        }
        return settings;
    }

    public string GetString(string name)
    {
        string value;
        return _values.TryGetValue(name, out value) ? value : null;
    }

    public bool? GetBool(string name)
    {
        bool value;
        return bool.TryParse(GetString(name), out value) ? value : (bool?)null;
    }

    public float? GetFloat(string name)
    {
        float value;
        return float.TryParse(GetString(name), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : (float?)null;
    }
}
