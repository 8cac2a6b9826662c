// Stand-in for Unity's JsonUtility (stubs/, not Unity's code): JSON by reflection with Unity's rules.
// Written: public and [SerializeField] instance fields (not [NonSerialized], static or readonly) of primitives,
// strings, enums (as numbers), UnityEngine structs such as Vector3 (an object of their fields), [Serializable]
// classes and structs, and one-dimensional arrays and List<T> of these. Everything else, and all properties,
// is skipped. A null string is written as "", a null array or list as [], a null [Serializable] object as one
// with its default fields. FromJson fills the fields it finds and ignores unknown keys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            if (obj == null)
            {
                return "";
            }
            MemoryStream stream = new MemoryStream();
            JsonWriterOptions options = new JsonWriterOptions();
            options.Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping;
            using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, options))
            {
                WriteObject(writer, obj, obj.GetType());
            }
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        public static T FromJson<T>(string json)
        {
            using (JsonDocument document = JsonDocument.Parse(json))
            {
                if (document.RootElement.ValueKind != JsonValueKind.Object)
                {
                    throw new ArgumentException("JSON must represent an object type.");
                }
                // Any T is created and filled here, Component types included. Unity's FromJson
                // rejects MonoBehaviour and ScriptableObject types with an ArgumentException.
                object target = NewInstance(typeof(T));
                return (T)FillObject(target, typeof(T), document.RootElement);
            }
        }

        static List<FieldInfo> SerializedFields(Type type)
        {
            List<Type> chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
            {
                chain.Insert(0, t);
            }
            List<FieldInfo> fields = new List<FieldInfo>();
            foreach (Type t in chain)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute), false))
                    {
                        continue;
                    }
                    if (!field.IsPublic && !field.IsDefined(typeof(SerializeField), true))
                    {
                        continue;
                    }
                    if (!IsSerializableType(field.FieldType))
                    {
                        continue;
                    }
                    fields.Add(field);
                }
            }
            return fields;
        }

        static bool IsSerializableType(Type type)
        {
            Type element = ElementType(type);
            if (element != null)
            {
                return ElementType(element) == null && IsSerializableType(element);
            }
            return IsLeaf(type) || IsComposite(type);
        }

        // The element type of an array or List<T>, else null.
        static Type ElementType(Type type)
        {
            if (type.IsArray)
            {
                return type.GetArrayRank() == 1 ? type.GetElementType() : null;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return type.GetGenericArguments()[0];
            }
            return null;
        }

        static bool IsLeaf(Type type)
        {
            return type.IsPrimitive || type.IsEnum || type == typeof(string);
        }

        static bool IsComposite(Type type)
        {
            // The framework's own [Serializable] types (Dictionary, Nullable ...) are not Unity-serialisable.
            if (type.IsAbstract || type.IsInterface || type.IsPointer || type.IsGenericTypeDefinition
                || typeof(Delegate).IsAssignableFrom(type) || (type.Namespace != null && type.Namespace.StartsWith("System")))
            {
                return false;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false))
            {
                return true;
            }
            return type.IsValueType && type.Namespace == "UnityEngine";
        }

        static object NewInstance(Type type)
        {
            if (type.IsValueType)
            {
                return Activator.CreateInstance(type);
            }
            if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                return Activator.CreateInstance(type, true);
            }
            return RuntimeHelpers.GetUninitializedObject(type);
        }

        static void WriteObject(Utf8JsonWriter writer, object obj, Type type)
        {
            if (obj == null)
            {
                obj = NewInstance(type);
            }
            writer.WriteStartObject();
            foreach (FieldInfo field in SerializedFields(type))
            {
                writer.WritePropertyName(field.Name);
                WriteValue(writer, field.GetValue(obj), field.FieldType);
            }
            writer.WriteEndObject();
        }

        static void WriteValue(Utf8JsonWriter writer, object value, Type type)
        {
            Type element = ElementType(type);
            if (element != null)
            {
                writer.WriteStartArray();
                if (value != null)
                {
                    foreach (object item in (IEnumerable)value)
                    {
                        WriteValue(writer, item, element);
                    }
                }
                writer.WriteEndArray();
            }
            else if (type == typeof(string))
            {
                writer.WriteStringValue((string)value ?? "");
            }
            else if (type == typeof(bool))
            {
                writer.WriteBooleanValue((bool)value);
            }
            else if (type == typeof(float))
            {
                writer.WriteRawValue(((float)value).ToString("R", CultureInfo.InvariantCulture));
            }
            else if (type == typeof(double))
            {
                writer.WriteRawValue(((double)value).ToString("R", CultureInfo.InvariantCulture));
            }
            else if (type.IsEnum || type.IsPrimitive)
            {
                Type numeric = type.IsEnum ? Enum.GetUnderlyingType(type) : type;
                if (numeric == typeof(ulong))
                {
                    writer.WriteNumberValue(Convert.ToUInt64(value));
                }
                else
                {
                    writer.WriteNumberValue(Convert.ToInt64(value));
                }
            }
            else
            {
                WriteObject(writer, value, type);
            }
        }

        static object FillObject(object target, Type type, JsonElement json)
        {
            foreach (FieldInfo field in SerializedFields(type))
            {
                JsonElement value;
                if (json.TryGetProperty(field.Name, out value) && value.ValueKind != JsonValueKind.Null)
                {
                    field.SetValue(target, ReadValue(value, field.FieldType, field.GetValue(target)));
                }
            }
            return target;
        }

        static object ReadValue(JsonElement json, Type type, object current)
        {
            Type element = ElementType(type);
            if (element != null)
            {
                List<object> items = new List<object>();
                foreach (JsonElement item in json.EnumerateArray())
                {
                    items.Add(item.ValueKind == JsonValueKind.Null ? DefaultOf(element) : ReadValue(item, element, null));
                }
                IList result = type.IsArray ? Array.CreateInstance(element, items.Count) : (IList)Activator.CreateInstance(type);
                for (int i = 0; i < items.Count; i++)
                {
                    if (type.IsArray)
                    {
                        result[i] = items[i];
                    }
                    else
                    {
                        result.Add(items[i]);
                    }
                }
                return result;
            }
            if (type == typeof(string))
            {
                return json.ValueKind == JsonValueKind.String ? json.GetString() : json.GetRawText();
            }
            if (type == typeof(bool))
            {
                return json.GetBoolean();
            }
            if (type.IsEnum || type.IsPrimitive)
            {
                Type numeric = type.IsEnum ? Enum.GetUnderlyingType(type) : type;
                object number;
                if (numeric == typeof(float) || numeric == typeof(double))
                {
                    number = Convert.ChangeType(json.GetDouble(), numeric, CultureInfo.InvariantCulture);
                }
                else if (numeric == typeof(ulong))
                {
                    number = json.GetUInt64();
                }
                else
                {
                    long whole;
                    number = Convert.ChangeType(json.TryGetInt64(out whole) ? whole : (long)json.GetDouble(), numeric, CultureInfo.InvariantCulture);
                }
                return type.IsEnum ? Enum.ToObject(type, number) : number;
            }
            return FillObject(current ?? NewInstance(type), type, json);
        }

        static object DefaultOf(Type type)
        {
            if (type == typeof(string))
            {
                return "";
            }
            return type.IsValueType || IsComposite(type) ? NewInstance(type) : null;
        }
    }
}
