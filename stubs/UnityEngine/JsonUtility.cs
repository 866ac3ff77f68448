// Stand-in for UnityEngine.JsonUtility: real JSON of an object's fields.
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, IgnoreReadOnlyProperties = true };

        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);

        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);

        public static object FromJson(string json, System.Type type) => JsonSerializer.Deserialize(json, type, options);
    }
}
