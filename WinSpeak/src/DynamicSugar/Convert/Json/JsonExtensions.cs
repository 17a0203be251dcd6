using Newtonsoft.Json;

namespace DynamicSugar.Convert.Json
{
    public static class JsonExtensions
    {
        public static string ToJson(this object o) => JsonConvert.SerializeObject(o, Formatting.Indented);

        /// <summary>
        /// A list or dictionary in the JSON replaces the one the object starts with, rather than
        /// being added to it.
        /// </summary>
        public static T FromJson<T>(this string json) =>
            JsonConvert.DeserializeObject<T>(json, new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace });
    }
}
