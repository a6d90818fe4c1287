// Stands in for Unity's engine: JsonUtility with Unity's rules. Public and [SerializeField] fields
// of [Serializable] types, lists and arrays; FromJson builds the object with its constructor and
// replaces each field it finds, lists included.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            var stream = new MemoryStream();
            using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
            {
                WriteObject(writer, obj);
            }
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        static void WriteObject(Utf8JsonWriter writer, object obj)
        {
            writer.WriteStartObject();
            foreach (var f in Serialization.Fields(obj.GetType()))
            {
                writer.WritePropertyName(f.Name);
                WriteValue(writer, f.GetValue(obj));
            }
            writer.WriteEndObject();
        }

        static void WriteValue(Utf8JsonWriter writer, object value)
        {
            switch (value)
            {
                case null: writer.WriteNullValue(); break;
                case string s: writer.WriteStringValue(s); break;
                case bool b: writer.WriteBooleanValue(b); break;
                case float f: writer.WriteNumberValue(f); break;
                case double d: writer.WriteNumberValue(d); break;
                case Enum e: writer.WriteNumberValue(Convert.ToInt64(e)); break;
                case IList list:
                    writer.WriteStartArray();
                    foreach (var item in list) WriteValue(writer, item);
                    writer.WriteEndArray();
                    break;
                default:
                    // A field holding a UnityEngine.Object is written here as a nested object of
                    // its own fields; Unity writes only its instanceID.
                    if (value.GetType().IsPrimitive) writer.WriteNumberValue(Convert.ToInt64(value));
                    else WriteObject(writer, value);
                    break;
            }
        }

        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json)) return default;
            try
            {
                using (var doc = JsonDocument.Parse(json))
                {
                    return (T)ReadValue(doc.RootElement, typeof(T));
                }
            }
            catch (Exception e) when (e is JsonException || e is InvalidOperationException || e is FormatException)
            {
                throw new ArgumentException("JSON parse error: " + e.Message);
            }
        }

        static object ReadValue(JsonElement e, Type t)
        {
            if (e.ValueKind == JsonValueKind.Null) return null;
            if (t == typeof(string)) return e.GetString();
            if (t == typeof(bool)) return e.GetBoolean();
            if (t == typeof(float)) return e.GetSingle();
            if (t == typeof(double)) return e.GetDouble();
            if (t.IsEnum) return Enum.ToObject(t, e.GetInt64());
            if (t.IsPrimitive) return Convert.ChangeType(e.GetInt64(), t);
            if (t.IsArray)
            {
                var array = Array.CreateInstance(t.GetElementType(), e.GetArrayLength());
                int i = 0;
                foreach (var item in e.EnumerateArray()) array.SetValue(ReadValue(item, t.GetElementType()), i++);
                return array;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (var item in e.EnumerateArray()) list.Add(ReadValue(item, t.GetGenericArguments()[0]));
                return list;
            }
            var obj = Activator.CreateInstance(t, true);
            foreach (var f in Serialization.Fields(t))
            {
                if (e.TryGetProperty(f.Name, out var p)) f.SetValue(obj, ReadValue(p, f.FieldType));
            }
            return obj;
        }
    }
}
