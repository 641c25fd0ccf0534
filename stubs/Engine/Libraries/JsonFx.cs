// Stand-in for the JsonFx JSON library (JsonFx.Json): JsonReader and JsonWriter hand on to the
// Newtonsoft.Json package. As JsonFx does, a member typed object receives a JSON object as a
// Dictionary<string, object>, an array as object[], and a whole number as an int. Called members only.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JsonFx.Json
{
    public class JsonReader
    {
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings { Converters = { new UntypedConverter() } };

        public static T Deserialize<T>(string json) { return JsonConvert.DeserializeObject<T>(json, settings); }

        class UntypedConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType) { return objectType == typeof(object); }

            public override object ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                return Convert(JToken.Load(reader));
            }

            static object Convert(JToken token)
            {
                switch (token.Type)
                {
                    case JTokenType.Object: return ((JObject)token).Properties().ToDictionary(p => p.Name, p => Convert(p.Value));
                    case JTokenType.Array: return token.Select(Convert).ToArray();
                    case JTokenType.Integer:
                        long value = token.Value<long>();
                        return value >= int.MinValue && value <= int.MaxValue ? (object)(int)value : value;
                    case JTokenType.Null: return null;
                    default: return ((JValue)token).Value;
                }
            }

            public override bool CanWrite { get { return false; } }

            public override void WriteJson(Newtonsoft.Json.JsonWriter writer, object value, JsonSerializer serializer) { throw new NotSupportedException(); }
        }
    }

    public class JsonWriter
    {
        public static string Serialize(object value) { return JsonConvert.SerializeObject(value); }
    }
}
