/*
 * Wraps a Newtonsoft JObject behind put, length and ToString. A parse failure in the string
 * constructor surfaces as a JSONException.
 */
namespace org.json.me
{
    using System;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// A JSON object built key by key; its text is the compact JSON, keys in the order put.
    /// </summary>
    public class JSONObject
    {
        private readonly JObject map;

        public JSONObject()
        {
            map = new JObject();
        }

        public JSONObject(string source)
        {
            try
            {
                map = JObject.Parse(source);
            }
            catch (JsonException e)
            {
                throw new JSONException(e);
            }
        }

        public virtual JSONObject put(string key, object value)
        {
            if (key == null)
            {
                throw new JSONException("Null key.");
            }
            // A null value is stored as JSON null, and any other value is converted by
            // JToken.FromObject. Putting an existing key replaces its value.
            map[key] = value == null ? JValue.CreateNull() : JToken.FromObject(value);
            // Returning this lets calls to put be chained.
            return this;
        }

        public virtual int length()
        {
            return map.Count;
        }

        public override string ToString()
        {
            return map.ToString(Formatting.None);
        }
    }
}
