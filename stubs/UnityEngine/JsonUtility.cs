// Stand-in for UnityEngine.JsonUtility: Unity's serialisation rules (public or [SerializeField] fields, not static,
// readonly or [NonSerialized]; nested [Serializable] classes, List<T>, arrays, enums as numbers, no properties)
// on top of System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        const int MaxDepth = 10;

        public static string ToJson(object obj)
        {
            if (obj == null) return "";
            using (var ms = new MemoryStream())
            {
                using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                    WriteObject(w, obj, obj.GetType(), 0);
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }

        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json)) return default(T);
            if (!IsObjectType(typeof(T)) && !(typeof(T).IsValueType && !typeof(T).IsPrimitive && !typeof(T).IsEnum))
                throw new ArgumentException("JSON must represent an object type.");
            using (var doc = JsonDocument.Parse(json))
                return (T)ReadValue(doc.RootElement, typeof(T), 0);
        }

        static bool IsObjectType(Type t) { return t.IsClass && t != typeof(string) && !t.IsArray && !typeof(Delegate).IsAssignableFrom(t); }

        /// <summary>The fields Unity serialises, base class first.</summary>
        static IEnumerable<FieldInfo> Fields(Type type)
        {
            var chain = new List<Type>();
            for (var t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
                 && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType) chain.Insert(0, t);
            foreach (var t in chain)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))
                        && Supported(f.FieldType, true))
                        yield return f;
        }

        static Type ElementType(Type t)
        {
            if (t.IsArray && t.GetArrayRank() == 1) return t.GetElementType();
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return t.GetGenericArguments()[0];
            return null;
        }

        static bool Supported(Type t, bool allowList)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            // This stub skips fields that hold a UnityEngine.Object, so ToJson never writes them
            // and FromJson never reads them. Unity's JsonUtility does write such a reference, as
            // an object carrying its instance ID.
            if (typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t)) return false;
            var e = ElementType(t);
            if (e != null) return allowList && Supported(e, false);
            if (t.IsValueType) return t.Namespace == "UnityEngine" || t.IsDefined(typeof(SerializableAttribute), false);
            return t.IsClass && !t.IsGenericType && t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract;
        }

        static void WriteObject(Utf8JsonWriter w, object obj, Type type, int depth)
        {
            w.WriteStartObject();
            if (depth < MaxDepth)
                foreach (var f in Fields(type))
                {
                    w.WritePropertyName(f.Name);
                    WriteValue(w, f.GetValue(obj), f.FieldType, depth + 1);
                }
            w.WriteEndObject();
        }

        static void WriteValue(Utf8JsonWriter w, object v, Type t, int depth)
        {
            if (t == typeof(string)) { w.WriteStringValue((string)v ?? ""); return; }
            if (t == typeof(bool)) { w.WriteBooleanValue((bool)v); return; }
            if (t.IsEnum) { w.WriteNumberValue(Convert.ToInt64(v)); return; }
            if (t == typeof(float)) { w.WriteNumberValue((float)v); return; }
            if (t == typeof(double)) { w.WriteNumberValue((double)v); return; }
            if (t == typeof(ulong)) { w.WriteNumberValue((ulong)v); return; }
            if (t == typeof(char)) { w.WriteNumberValue((int)(char)v); return; }
            if (t.IsPrimitive) { w.WriteNumberValue(Convert.ToInt64(v)); return; }
            var e = ElementType(t);
            if (e != null)
            {
                w.WriteStartArray();
                if (v != null) foreach (var item in (IEnumerable)v) WriteValue(w, item, e, depth);
                w.WriteEndArray();
                return;
            }
            if (v == null) v = Activator.CreateInstance(t, true);   // Unity writes a default instance for null
            WriteObject(w, v, t, depth);
        }

        static object ReadValue(JsonElement el, Type t, int depth)
        {
            switch (el.ValueKind)
            {
                case JsonValueKind.String:
                    return t == typeof(string) ? el.GetString() : Default(t);
                case JsonValueKind.True:
                case JsonValueKind.False:
                    return t == typeof(bool) ? el.GetBoolean() : Default(t);
                case JsonValueKind.Number:
                    if (t.IsEnum) return Enum.ToObject(t, el.GetInt64());
                    if (t == typeof(float)) return el.GetSingle();
                    if (t == typeof(double)) return el.GetDouble();
                    if (t.IsPrimitive && t != typeof(bool))
                    {
                        long l;
                        return Convert.ChangeType(el.TryGetInt64(out l) ? l : (long)el.GetDouble(), t);
                    }
                    return Default(t);
                case JsonValueKind.Array:
                    var e = ElementType(t);
                    if (e == null) return Default(t);
                    var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(e));
                    foreach (var item in el.EnumerateArray()) list.Add(ReadValue(item, e, depth + 1));
                    if (!t.IsArray) return list;
                    var arr = Array.CreateInstance(e, list.Count);
                    list.CopyTo(arr, 0);
                    return arr;
                case JsonValueKind.Object:
                    if (t.IsPrimitive || t.IsEnum || t == typeof(string) || ElementType(t) != null || depth > MaxDepth) return Default(t);
                    var obj = Activator.CreateInstance(t, true);
                    foreach (var f in Fields(t))
                    {
                        JsonElement v;
                        if (el.TryGetProperty(f.Name, out v)) f.SetValue(obj, ReadValue(v, f.FieldType, depth + 1));
                    }
                    return obj;
                default:
                    return Default(t);
            }
        }

        static object Default(Type t) { return t.IsValueType ? Activator.CreateInstance(t) : null; }
    }
}
