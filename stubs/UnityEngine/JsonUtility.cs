// Stand-in for the Unity engine: JsonUtility, serializing as Unity's serializer does: public fields and
// [SerializeField] fields (not properties, not static or readonly or [NonSerialized]) whose types are
// primitives, strings, enums (as ints), one-level arrays and List<T>, or [Serializable] classes and
// structs (Vector2, Vector3, Color... are such structs here). A null string is written as "", a null
// array or list as [], a null class as a default instance. Reading leaves absent fields as they are.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        private const int MaxDepth = 10;
        private static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();

        public static string ToJson(object obj)
        {
            if (obj == null) return "";
            var sb = new StringBuilder();
            Write(sb, obj, obj.GetType(), 0);
            return sb.ToString();
        }

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                if (doc.RootElement.ValueKind != JsonValueKind.Object)
                    throw new ArgumentException("JSON must represent an object type.");
                // Any root type gets an instance from Create here. Unity's FromJson throws an
                // ArgumentException for MonoBehaviour and ScriptableObject types.
                return Read(doc.RootElement, type, Create(type));
            }
        }

        // ---- which fields ----
        private static List<FieldInfo> Fields(Type type)
        {
            lock (fieldCache)
            {
                if (fieldCache.TryGetValue(type, out List<FieldInfo> list)) return list;
                var chain = new Stack<Type>();
                for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType) chain.Push(t);
                list = new List<FieldInfo>();
                foreach (Type t in chain)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && Supported(f.FieldType, false))
                            list.Add(f);
                fieldCache[type] = list;
                return list;
            }
        }

        private static bool IsPlain(Type t) { return t.IsPrimitive || t.IsEnum || t == typeof(string); }

        private static Type ElementType(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 ? t.GetElementType() : null;
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
        }

        private static bool Supported(Type t, bool inList)
        {
            if (IsPlain(t)) return true;
            Type element = ElementType(t);
            if (element != null) return !inList && Supported(element, true);
            if (t.IsArray || t.IsAbstract || t.IsInterface || typeof(Object).IsAssignableFrom(t)) return false;
            if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
            return t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t);
        }

        private static object Create(Type t)
        {
            if (t == typeof(string)) return "";
            if (t.IsValueType) return Activator.CreateInstance(t);
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(t, true);
            return RuntimeHelpers.GetUninitializedObject(t);
        }

        // ---- writing ----
        private static void Write(StringBuilder sb, object v, Type t, int depth)
        {
            if (t == typeof(string)) WriteString(sb, (string)v ?? "");
            else if (t == typeof(bool)) sb.Append((bool)v ? "true" : "false");
            else if (t.IsEnum) sb.Append(Convert.ToInt64(v, CultureInfo.InvariantCulture));
            else if (t == typeof(float)) sb.Append(((float)v).ToString("R", CultureInfo.InvariantCulture));
            else if (t == typeof(double)) sb.Append(((double)v).ToString("R", CultureInfo.InvariantCulture));
            else if (t.IsPrimitive) sb.Append(Convert.ToString(v, CultureInfo.InvariantCulture));
            else if (ElementType(t) != null)
            {
                Type element = ElementType(t);
                sb.Append('[');
                bool first = true;
                if (v != null)
                    foreach (object item in (IList)v)
                    {
                        if (!first) sb.Append(',');
                        first = false;
                        Write(sb, item, element, depth + 1);
                    }
                sb.Append(']');
            }
            else
            {
                if (v == null) v = Create(t);
                sb.Append('{');
                bool first = true;
                foreach (FieldInfo f in Fields(t))
                {
                    if (depth >= MaxDepth && !IsPlain(f.FieldType)) continue;
                    if (!first) sb.Append(',');
                    first = false;
                    WriteString(sb, f.Name);
                    sb.Append(':');
                    Write(sb, f.GetValue(v), f.FieldType, depth + 1);
                }
                sb.Append('}');
            }
        }

        private static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default:
                        if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }

        // ---- reading: a value of a kind that does not fit the field leaves the field as it is ----
        private static object Read(JsonElement e, Type t, object current)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.String:
                    return t == typeof(string) ? e.GetString() : current;
                case JsonValueKind.True:
                case JsonValueKind.False:
                    return t == typeof(bool) ? e.GetBoolean() : current;
                case JsonValueKind.Number:
                    if (t.IsEnum) return Enum.ToObject(t, e.TryGetInt64(out long n) ? n : (long)e.GetDouble());
                    if (!t.IsPrimitive || t == typeof(bool)) return current;
                    object number = t == typeof(float) || t == typeof(double) || !e.TryGetInt64(out long l) ? e.GetDouble() : (object)l;
                    return Convert.ChangeType(number, t, CultureInfo.InvariantCulture);
                case JsonValueKind.Array:
                    Type element = ElementType(t);
                    if (element == null) return current;
                    var items = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
                    foreach (JsonElement item in e.EnumerateArray())
                        items.Add(Read(item, element, element.IsValueType ? Activator.CreateInstance(element) : element == typeof(string) ? "" : null));
                    if (!t.IsArray) return items;
                    Array array = Array.CreateInstance(element, items.Count);
                    items.CopyTo(array, 0);
                    return array;
                case JsonValueKind.Object:
                    if (IsPlain(t) || ElementType(t) != null) return current;
                    object obj = current ?? Create(t);
                    List<FieldInfo> fields = Fields(t);
                    foreach (JsonProperty p in e.EnumerateObject())
                    {
                        FieldInfo f = fields.Find(x => x.Name == p.Name);
                        if (f != null) f.SetValue(obj, Read(p.Value, f.FieldType, f.GetValue(obj)));
                    }
                    return obj;
                default:
                    return current;
            }
        }
    }
}
