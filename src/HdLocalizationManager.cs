using System.Collections.Generic;
using Zenmetor.Localization;

/// <summary>
/// The game's texts by key, read from Localization/English.xml:
/// &lt;strings&gt;&lt;string key="loc_ok"&gt;OK&lt;/string&gt;&lt;/strings&gt;
/// A key with no text gives the key itself.
/// </summary>
public class HdLocalizationManager
{
    public const string TablePath = "Localization/English.xml";

    private Dictionary<string, string> mStrings = new Dictionary<string, string>();

    public HdLocalizationManager()
    {
        HdXmlReader reader = new HdXmlReader(TablePath);
        if (reader.IsOkay)
        {
            mStrings = StringTable.Read(reader.GetDoc());
        }
    }

    public string Localize(string key)
    {
        string text;
        return mStrings.TryGetValue(key, out text) ? text : key;
    }

    public string LocalizeFormat(string key, params object[] args)
    {
        return string.Format(Localize(key), args);
    }
}
