/*
 * Subclasses org.json.me.JSONObject, passing the empty and string constructors through to it
 * unchanged.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace com.norvalia.communication
{
    public class JsonMap : org.json.me.JSONObject
    {
        public JsonMap() : base() {  }

        public JsonMap(string str) : base(str) { }

    }
}
