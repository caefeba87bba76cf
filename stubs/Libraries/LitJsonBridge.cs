// Stand-in for the platform SDK's bundled JSON library (TORVATRA.Unity.Json): it hands on to the
// LitJson package, whose API it carries.
namespace TORVATRA.Unity.Json
{
    public static class JsonMapper
    {
        public static string ToJson(object obj) => LitJson.JsonMapper.ToJson(obj);
        public static T ToObject<T>(string json) => LitJson.JsonMapper.ToObject<T>(json);
        public static LitJson.JsonData ToObject(string json) => LitJson.JsonMapper.ToObject(json);
    }
}
