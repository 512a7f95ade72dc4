// Stand-in for MiniJSON (the small JSON parser the game shipped with; not available here): hands the text
// on to Newtonsoft.Json and gives back MiniJSON's plain shapes.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MiniJSON
{
    public static class Json
    {
        /// <summary>
        /// Parses JSON into Dictionary&lt;string, object&gt;, List&lt;object&gt;, string, bool, double,
        /// long for whole numbers (as MiniJSON) or null; null when the text isn't JSON.
        /// </summary>
        public static object Deserialize(string json)
        {
            if (json == null) return null;
            try
            {
                // Date-like strings stay strings, as MiniJSON leaves them.
                using (JsonTextReader reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None })
                {
                    JToken token = JToken.ReadFrom(reader);
                    return reader.Read() ? null : Convert(token);
                }
            }
            catch (JsonReaderException)
            {
                return null;
            }
        }

        static object Convert(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    Dictionary<string, object> dict = new Dictionary<string, object>();
                    foreach (JProperty property in ((JObject)token).Properties())
                    {
                        dict[property.Name] = Convert(property.Value);
                    }
                    return dict;
                case JTokenType.Array:
                    List<object> list = new List<object>();
                    foreach (JToken item in (JArray)token)
                    {
                        list.Add(Convert(item));
                    }
                    return list;
                case JTokenType.Integer:
                    return ((JValue)token).Value;
                case JTokenType.Float:
                    return token.Value<double>();
                case JTokenType.Boolean:
                    return token.Value<bool>();
                case JTokenType.Null:
                    return null;
                default:
                    return token.ToString();
            }
        }
    }
}
