// Stand-in for the VectorConverter of Json.NET's Unity build (Newtonsoft.Json.Converters): writes a Vector2,
// Vector3 or Vector4 as an object of its components {"x":..,"y":..,"z":..} and reads it back, in JSON or BSON.
using System;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Newtonsoft.Json.Converters
{
    public class VectorConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType) =>
            objectType == typeof(Vector2) || objectType == typeof(Vector3) || objectType == typeof(Vector4);

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            switch (value)
            {
                case Vector2 v2:
                    Write(writer, "x", v2.x);
                    Write(writer, "y", v2.y);
                    break;
                case Vector3 v3:
                    Write(writer, "x", v3.x);
                    Write(writer, "y", v3.y);
                    Write(writer, "z", v3.z);
                    break;
                case Vector4 v4:
                    Write(writer, "x", v4.x);
                    Write(writer, "y", v4.y);
                    Write(writer, "z", v4.z);
                    Write(writer, "w", v4.w);
                    break;
            }
            writer.WriteEndObject();
        }

        private static void Write(JsonWriter writer, string name, float value)
        {
            writer.WritePropertyName(name);
            writer.WriteValue(value);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null) return Activator.CreateInstance(objectType);
            var o = JObject.Load(reader);
            float Get(string name) => o[name]?.Value<float>() ?? 0f;
            if (objectType == typeof(Vector2)) return new Vector2(Get("x"), Get("y"));
            if (objectType == typeof(Vector3)) return new Vector3(Get("x"), Get("y"), Get("z"));
            return new Vector4(Get("x"), Get("y"), Get("z"), Get("w"));
        }
    }
}
