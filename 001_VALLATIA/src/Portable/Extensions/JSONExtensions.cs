using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace VALLATIA.Portable.Extensions
{
    /// <summary>
    /// Objects to and from the JSON of the web service, with Json.NET's default settings.
    /// </summary>
    public static class JSONExtensions
    {
        public static string ToJSONString(this object value, bool indented = false) =>
            JsonConvert.SerializeObject(value, indented ? Formatting.Indented : Formatting.None);

        public static JObject ToJObject(this object value) => JObject.FromObject(value);

        /// <summary>
        /// A null token gives default(T).
        /// </summary>
        public static T FromJToken<T>(this JToken json) => json == null ? default(T) : json.ToObject<T>();
    }
}
