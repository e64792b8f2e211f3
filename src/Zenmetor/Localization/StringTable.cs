/*
 * Builds a key-to-text map from the string elements that sit directly under the document's root
 * element.
 */
using System.Collections.Generic;
using System.Xml;

namespace Zenmetor.Localization
{
    /// <summary>
    /// Reads a string table: &lt;strings&gt;&lt;string key="loc_ok"&gt;OK&lt;/string&gt;&lt;/strings&gt;.
    /// </summary>
    public static class StringTable
    {
        public static Dictionary<string, string> Read(XmlDocument doc)
        {
            Dictionary<string, string> strings = new Dictionary<string, string>();
            foreach (XmlNode node in doc.DocumentElement.SelectNodes("string"))
            {
                // Assigning through the indexer means a repeated key keeps the text of its last
                // element. InnerText joins all the nested text.
                strings[node.Attributes["key"].Value] = node.InnerText;
            }
            return strings;
        }
    }
}
