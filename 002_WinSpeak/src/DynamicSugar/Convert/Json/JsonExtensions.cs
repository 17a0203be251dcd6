using Newtonsoft.Json;

namespace DynamicSugar.Convert.Json
{
    public static class JsonExtensions
    {
        public static string ToJson(this object o) => JsonConvert.SerializeObject(o, Formatting.Indented);

        public static T FromJson<T>(this string json) => JsonConvert.DeserializeObject<T>(json);
    }
}
