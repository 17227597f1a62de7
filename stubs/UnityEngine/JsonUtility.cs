// Stand-in for the Unity engine: JsonUtility with the engine's serializer rules, built on
// System.Text.Json.
using System;
using System.Buffers;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    /// <summary>
    /// Writes and reads the serialized fields of an object as JSON: public fields and
    /// [SerializeField] non-public fields (base classes' first), whose type is a primitive, a
    /// string, an enum (as its number), a [Serializable] class or struct, or an array or List of
    /// these. Properties, static, readonly and [NonSerialized] fields are skipped; objects are made
    /// without running constructors; members missing from the JSON are left as they are.
    /// </summary>
    public static class JsonUtility
    {
        /// <summary>Nested objects deeper than this are not written, as in the engine.</summary>
        private const int MaxDepth = 10;

        public static string ToJson(object obj)
        {
            if (obj == null) return string.Empty;
            var buffer = new ArrayBufferWriter<byte>();
            using (var writer = new Utf8JsonWriter(buffer, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
            {
                WriteObject(writer, obj, 0);
            }
            return Encoding.UTF8.GetString(buffer.WrittenSpan);
        }

        public static T FromJson<T>(string json)
        {
            return (T)FromJson(json, typeof(T));
        }

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (type == null) throw new ArgumentNullException(nameof(type));
            if (type.IsAbstract || type.IsSubclassOf(typeof(Object)))
            {
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            }
            object result = RuntimeHelpers.GetUninitializedObject(type);
            ReadObject(Parse(json), result);
            return result;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json)) return;
            if (objectToOverwrite == null) throw new ArgumentNullException(nameof(objectToOverwrite));
            ReadObject(Parse(json), objectToOverwrite);
        }

        private static JsonObject Parse(string json)
        {
            try
            {
                return JsonNode.Parse(json) as JsonObject ?? throw new ArgumentException("JSON must be an object.");
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
        }

        /// <summary>The fields the engine serializes, base classes' first.</summary>
        private static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && !IsEngineObjectType(t); t = t.BaseType) chain.Insert(0, t);
            foreach (Type t in chain)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    if (!IsSerializableType(f.FieldType)) continue;
                    yield return f;
                }
            }
        }

        /// <summary>The engine's own object classes (ScriptableObject, MonoBehaviour...) add no fields.</summary>
        private static bool IsEngineObjectType(Type t)
        {
            return t.Assembly == typeof(Object).Assembly && typeof(Object).IsAssignableFrom(t);
        }

        private static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t == typeof(string) || t.IsEnum) return t != typeof(IntPtr) && t != typeof(UIntPtr);
            Type element = ElementType(t);
            if (element != null) return ElementType(element) == null && IsSerializableType(element);
            if (typeof(Object).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface) return false;
            // Serializable types of the runtime library (Dictionary, DateTime...) are not the engine's.
            return t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly;
        }

        /// <summary>The element type of an array or List&lt;T&gt;, else null.</summary>
        private static Type ElementType(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 ? t.GetElementType() : null;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return t.GetGenericArguments()[0];
            return null;
        }

        private static void WriteObject(Utf8JsonWriter writer, object obj, int depth)
        {
            writer.WriteStartObject();
            if (depth <= MaxDepth)
            {
                foreach (FieldInfo f in SerializedFields(obj.GetType()))
                {
                    writer.WritePropertyName(f.Name);
                    WriteValue(writer, f.GetValue(obj), f.FieldType, depth);
                }
            }
            writer.WriteEndObject();
        }

        private static void WriteValue(Utf8JsonWriter writer, object value, Type type, int depth)
        {
            if (type == typeof(string))
            {
                writer.WriteStringValue((string)value ?? string.Empty);
            }
            else if (type == typeof(bool))
            {
                writer.WriteBooleanValue((bool)value);
            }
            else if (type.IsEnum || type.IsPrimitive)
            {
                WriteNumber(writer, type.IsEnum ? Convert.ChangeType(value, Enum.GetUnderlyingType(type)) : value);
            }
            else if (ElementType(type) is Type element)
            {
                writer.WriteStartArray();
                if (value != null)
                {
                    foreach (object item in (IEnumerable)value) WriteValue(writer, item, element, depth);
                }
                writer.WriteEndArray();
            }
            else
            {
                // The engine has no null for these: a missing object is written with default values.
                WriteObject(writer, value ?? RuntimeHelpers.GetUninitializedObject(type), depth + 1);
            }
        }

        private static void WriteNumber(Utf8JsonWriter writer, object number)
        {
            switch (number)
            {
                case float f: writer.WriteNumberValue(f); break;
                case double d: writer.WriteNumberValue(d); break;
                case ulong u: writer.WriteNumberValue(u); break;
                case char c: writer.WriteNumberValue(c); break;
                default: writer.WriteNumberValue(Convert.ToInt64(number)); break;
            }
        }

        private static void ReadObject(JsonObject json, object target)
        {
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                if (json.TryGetPropertyValue(f.Name, out JsonNode node))
                {
                    f.SetValue(target, ReadValue(node, f.FieldType, f.GetValue(target)));
                }
            }
        }

        private static object ReadValue(JsonNode node, Type type, object existing)
        {
            if (node == null) return type.IsValueType ? existing : null;
            if (type == typeof(string)) return node.GetValue<string>();
            if (type == typeof(bool)) return node.GetValue<bool>();
            if (type.IsEnum) return Enum.ToObject(type, node.GetValue<long>());
            if (type == typeof(float)) return node.GetValue<float>();
            if (type == typeof(double)) return node.GetValue<double>();
            if (type == typeof(ulong)) return node.GetValue<ulong>();
            if (type == typeof(char)) return (char)node.GetValue<int>();
            if (type.IsPrimitive) return Convert.ChangeType(node.GetValue<long>(), type);
            if (ElementType(type) is Type element)
            {
                if (!(node is JsonArray array)) return existing;
                object[] items = array.Select(item => ReadValue(item, element, null)).ToArray();
                if (type.IsArray)
                {
                    Array result = Array.CreateInstance(element, items.Length);
                    for (int i = 0; i < items.Length; i++) result.SetValue(items[i], i);
                    return result;
                }
                var list = (IList)Activator.CreateInstance(type);
                foreach (object item in items) list.Add(item);
                return list;
            }
            if (!(node is JsonObject obj)) return existing;
            object target = existing ?? RuntimeHelpers.GetUninitializedObject(type);
            ReadObject(obj, target);
            return target;
        }
    }
}
