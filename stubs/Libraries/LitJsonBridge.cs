// Stand-in for the platform SDK's bundled JSON library (TORVATRA.Unity.Json): it hands on to the
// LitJson package, whose API it carries; JsonData wraps LitJson's.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace TORVATRA.Unity.Json
{
    public static class JsonMapper
    {
        public static string ToJson(object obj) => LitJson.JsonMapper.ToJson(obj);
        public static T ToObject<T>(string json) => LitJson.JsonMapper.ToObject<T>(json);
        public static JsonData ToObject(string json) => JsonData.Wrap(LitJson.JsonMapper.ToObject(json));
        public static void RegisterExporter<T>(LitJson.ExporterFunc<T> exporter) => LitJson.JsonMapper.RegisterExporter(exporter);
    }

    public sealed class JsonData : IEnumerable
    {
        readonly LitJson.JsonData m_Data;
        JsonData(LitJson.JsonData data) { m_Data = data; }
        internal static JsonData Wrap(LitJson.JsonData data) => data == null ? null : new JsonData(data);

        public JsonData this[string key] => Wrap(m_Data[key]);
        public JsonData this[int index] => Wrap(m_Data[index]);
        public bool IsObject => m_Data.IsObject;
        public bool IsArray => m_Data.IsArray;
        public bool IsString => m_Data.IsString;
        public bool IsInt => m_Data.IsInt;
        public bool IsLong => m_Data.IsLong;
        public bool IsDouble => m_Data.IsDouble;
        public bool IsBoolean => m_Data.IsBoolean;
        public int Count => m_Data.Count;
        public ICollection<string> Keys => m_Data.Keys;
        public string ToJson() => m_Data.ToJson();
        public override string ToString() => m_Data.ToString();
        public IEnumerator GetEnumerator()
        {
            if (m_Data.IsArray) return Enumerable.Range(0, m_Data.Count).Select(i => Wrap(m_Data[i])).GetEnumerator();
            if (m_Data.IsObject) return m_Data.Keys.Select(k => Wrap(m_Data[k])).GetEnumerator();
            return Enumerable.Empty<JsonData>().GetEnumerator();
        }
        public static explicit operator int(JsonData d) => (int)d.m_Data;
        public static explicit operator long(JsonData d) => (long)d.m_Data;
        public static explicit operator double(JsonData d) => (double)d.m_Data;
        public static explicit operator bool(JsonData d) => (bool)d.m_Data;
        public static explicit operator string(JsonData d) => d == null ? null : (string)d.m_Data;
    }
}
