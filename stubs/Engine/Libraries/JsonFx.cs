// Stand-in for the JsonFx JSON library (JsonFx.Json): JsonReader and JsonWriter hand on to the
// Newtonsoft.Json package. Called members only.
using Newtonsoft.Json;

namespace JsonFx.Json
{
    public class JsonReader
    {
        public static T Deserialize<T>(string json) { return JsonConvert.DeserializeObject<T>(json); }
    }

    public class JsonWriter
    {
        public static string Serialize(object value) { return JsonConvert.SerializeObject(value); }
    }
}
