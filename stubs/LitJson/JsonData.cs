// Stand-in for LitJson (not served by NuGet): JsonData and JsonMapper with the members the SDK calls, handing on to Newtonsoft.Json.
using System.Collections;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LitJson
{
    // An object's members are the entries of the dictionary (so `as IDictionary` and Contains(key) work).
    public class JsonData : Hashtable
    {
        private readonly JToken _token;

        public JsonData() { }

        internal JsonData(JToken token)
        {
            _token = token;
            if (token is JObject jsonObject)
                foreach (JProperty property in jsonObject.Properties())
                    base[property.Name] = new JsonData(property.Value);
        }

        public bool IsObject { get { return _token is JObject; } }

        /// <summary>
        /// A missing key gives null here, while LitJson throws KeyNotFoundException.
        /// </summary>
        public JsonData this[string key] { get { return (JsonData)base[key]; } }

        public JsonData this[int index] { get { return new JsonData(((JArray)_token)[index]); } }

        public override int Count { get { return _token is JArray array ? array.Count : base.Count; } }

        // Text for a value; compact JSON text for an object or array.
        public override string ToString()
        {
            if (_token == null)
                return "";
            if (_token is JValue value)
                return value.Value == null ? "" : value.ToString(CultureInfo.InvariantCulture);
            return _token.ToString(Formatting.None);
        }
    }

    public static class JsonMapper
    {
        public static JsonData ToObject(string json)
        {
            using (JsonTextReader reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None })
                return new JsonData(JToken.ReadFrom(reader));
        }

        public static string ToJson(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }
    }
}
