// Replacement for the JsonFx JSON library: JsonReader hands on to System.Text.Json and gives objects as
// Dictionary<string, object>, arrays as object[], numbers as int, long or double.
using System.Collections.Generic;
using System.Text.Json;

namespace JsonFx.Json
{
    public class JsonReaderSettings
    {
        public bool AllowNullValueTypes { get; set; }
    }

    public class JsonReader
    {
        readonly string mInput;

        /// <summary>
        /// The settings are ignored in this stub; JsonFx's reader applies them while deserializing.
        /// </summary>
        public JsonReader(string input, JsonReaderSettings settings)
        {
            mInput = input;
        }

        public object Deserialize()
        {
            using (JsonDocument doc = JsonDocument.Parse(mInput))
            {
                return Convert(doc.RootElement);
            }
        }

        static object Convert(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var dict = new Dictionary<string, object>();
                    foreach (JsonProperty p in e.EnumerateObject()) dict[p.Name] = Convert(p.Value);
                    return dict;
                case JsonValueKind.Array:
                    var list = new List<object>();
                    foreach (JsonElement item in e.EnumerateArray()) list.Add(Convert(item));
                    return list.ToArray();
                case JsonValueKind.String:
                    return e.GetString();
                case JsonValueKind.Number:
                    if (e.TryGetInt32(out int i)) return i;
                    if (e.TryGetInt64(out long l)) return l;
                    return e.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }
    }
}
