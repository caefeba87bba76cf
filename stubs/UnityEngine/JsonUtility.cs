// Stand-in for the engine's JsonUtility, following its rules: public and [SerializeField] fields
// of [Serializable] classes, no properties, no dictionaries; a class, list or array field that the
// JSON lacks comes back as an empty instance, never null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Parses JSON with System.Text.Json and copies it field by field through reflection, walking
    /// each type's chain from base to derived; ToJson writes the same set of fields back out, and
    /// nested objects past ten levels are written as empty objects.
    /// </summary>
    public static class JsonUtility
    {
        const BindingFlags InstanceAll = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (type.IsPrimitive || type == typeof(string) || type.IsArray || typeof(IList).IsAssignableFrom(type))
                throw new ArgumentException("JSON must represent an object type.");
            using var doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true });
            if (doc.RootElement.ValueKind != JsonValueKind.Object) throw new ArgumentException("JSON must represent an object type.");
            // Any type with a constructor is instantiated here, including MonoBehaviour and
            // ScriptableObject types, for which Unity's FromJson throws and FromJsonOverwrite must
            // be used instead.
            var obj = Activator.CreateInstance(type, true);
            Populate(obj, doc.RootElement);
            return obj;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json) || objectToOverwrite == null) return;
            using var doc = JsonDocument.Parse(json);
            Populate(objectToOverwrite, doc.RootElement);
        }

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            var chain = new List<Type>();
            for (var t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType) chain.Insert(0, t);
            foreach (var t in chain)
                foreach (var f in t.GetFields(InstanceAll))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    if (!Supported(f.FieldType)) continue;
                    yield return f;
                }
        }

        static bool Supported(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Element(t) != null && !IsCollection(Element(t));
            if (IsList(t)) return !IsCollection(Element(t)) && Supported(Element(t));
            // Fields that hold engine objects are skipped entirely here, whereas Unity's
            // JsonUtility writes such references as an instance ID.
            if (typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t == typeof(object)) return false;
            if (t.IsValueType) return t.Namespace == "UnityEngine" || t.IsDefined(typeof(SerializableAttribute), false);
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericTypeDefinition;
        }

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        static bool IsCollection(Type t) => t.IsArray || IsList(t);
        static Type Element(Type t) => t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];

        static void Populate(object obj, JsonElement e)
        {
            var values = new Dictionary<string, JsonElement>();
            if (e.ValueKind == JsonValueKind.Object)
                foreach (var p in e.EnumerateObject()) values[p.Name] = p.Value;
            foreach (var f in Fields(obj.GetType()))
            {
                if (values.TryGetValue(f.Name, out var v))
                {
                    var current = f.GetValue(obj);
                    var nv = Read(v, f.FieldType, current, out bool ok);
                    if (ok) f.SetValue(obj, nv);
                }
                else if (f.GetValue(obj) == null && !f.FieldType.IsValueType && f.FieldType != typeof(string))
                    f.SetValue(obj, Empty(f.FieldType));
            }
        }

        static object Empty(Type t)
        {
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (IsList(t)) return Activator.CreateInstance(t);
            var o = Activator.CreateInstance(t, true);
            foreach (var f in Fields(t))
                if (f.GetValue(o) == null && !f.FieldType.IsValueType && f.FieldType != typeof(string) && f.FieldType != t) f.SetValue(o, Empty(f.FieldType));
            return o;
        }

        static object Read(JsonElement v, Type t, object current, out bool ok)
        {
            ok = true;
            try
            {
                if (t == typeof(string))
                {
                    if (v.ValueKind == JsonValueKind.String) return v.GetString();
                    if (v.ValueKind == JsonValueKind.Number || v.ValueKind == JsonValueKind.True || v.ValueKind == JsonValueKind.False) return v.GetRawText();
                    if (v.ValueKind == JsonValueKind.Null) return null;
                    ok = false; return null;
                }
                if (t == typeof(bool))
                {
                    if (v.ValueKind == JsonValueKind.True) return true;
                    if (v.ValueKind == JsonValueKind.False) return false;
                    if (v.ValueKind == JsonValueKind.Number) return v.GetDouble() != 0;
                    ok = false; return null;
                }
                if (t.IsEnum)
                {
                    if (v.ValueKind == JsonValueKind.Number) return Enum.ToObject(t, v.GetInt64());
                    ok = false; return null;
                }
                if (t.IsPrimitive || t == typeof(decimal))
                {
                    string text = v.ValueKind == JsonValueKind.Number ? v.GetRawText() : v.ValueKind == JsonValueKind.String ? v.GetString() : null;
                    if (text == null || !double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var d)) { ok = false; return null; }
                    if (t == typeof(float)) return (float)d;
                    if (t == typeof(double)) return d;
                    if (t == typeof(decimal)) return (decimal)d;
                    if (t == typeof(char)) return (char)(int)d;
                    return Convert.ChangeType(Math.Truncate(d), t, CultureInfo.InvariantCulture);
                }
                if (t.IsArray || IsList(t))
                {
                    var et = Element(t);
                    var items = new List<object>();
                    if (v.ValueKind == JsonValueKind.Array)
                        foreach (var item in v.EnumerateArray())
                        {
                            var x = Read(item, et, null, out bool iok);
                            items.Add(iok ? x : (et.IsValueType ? Activator.CreateInstance(et) : null));
                        }
                    else if (v.ValueKind != JsonValueKind.Null) { ok = false; return null; }
                    if (t.IsArray)
                    {
                        var arr = Array.CreateInstance(et, items.Count);
                        for (int i = 0; i < items.Count; i++) arr.SetValue(items[i], i);
                        return arr;
                    }
                    var list = (IList)Activator.CreateInstance(t);
                    foreach (var x in items) list.Add(x);
                    return list;
                }
                if (v.ValueKind != JsonValueKind.Object) { if (v.ValueKind == JsonValueKind.Null) return Empty(t); ok = false; return null; }
                var o = current ?? Activator.CreateInstance(t, true);
                Populate(o, v);
                return o;
            }
            catch (Exception) { ok = false; return null; }
        }

        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            using (var w = new Utf8JsonWriterHolder(prettyPrint))
            {
                WriteObject(w.Writer, obj, 0);
                w.Writer.Flush();
                return Encoding.UTF8.GetString(w.Stream.ToArray());
            }
        }

        sealed class Utf8JsonWriterHolder : IDisposable
        {
            public readonly System.IO.MemoryStream Stream = new System.IO.MemoryStream();
            public readonly Utf8JsonWriter Writer;
            public Utf8JsonWriterHolder(bool indented)
            {
                Writer = new Utf8JsonWriter(Stream, new JsonWriterOptions { Indented = indented, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
            }
            public void Dispose() => Writer.Dispose();
        }

        static void WriteObject(Utf8JsonWriter w, object obj, int depth)
        {
            w.WriteStartObject();
            foreach (var f in Fields(obj.GetType()))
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
            if (t == typeof(float)) { w.WriteRawValue(((float)v).ToString("R", CultureInfo.InvariantCulture)); return; }
            if (t == typeof(double)) { w.WriteRawValue(((double)v).ToString("R", CultureInfo.InvariantCulture)); return; }
            if (t.IsPrimitive || t == typeof(decimal)) { w.WriteRawValue(Convert.ToString(v, CultureInfo.InvariantCulture)); return; }
            if (t.IsArray || IsList(t))
            {
                w.WriteStartArray();
                if (v != null) foreach (var x in (IEnumerable)v) WriteValue(w, x, Element(t), depth + 1);
                w.WriteEndArray();
                return;
            }
            if (depth > 10) { w.WriteStartObject(); w.WriteEndObject(); return; }
            WriteObject(w, v ?? Activator.CreateInstance(t, true), depth);
        }
    }
}
