// Stand-in for UnityEngine.JsonUtility: real JSON of an object's fields; a shared asset is read once and referenced by "$ref".
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, IgnoreReadOnlyProperties = true, TypeInfoResolver = new System.Text.Json.Serialization.Metadata.DefaultJsonTypeInfoResolver { Modifiers = { info => { foreach (var p in info.Properties.Where(p => !IsSerialized(p.PropertyType)).ToList()) info.Properties.Remove(p); } } } };
        static readonly JsonSerializerOptions readOptions = new JsonSerializerOptions(options) { ReferenceHandler = System.Text.Json.Serialization.ReferenceHandler.Preserve };

        static bool IsSerialized(System.Type type)
        {
            System.Type t = type.IsArray ? type.GetElementType() : type;
            return !typeof(System.Delegate).IsAssignableFrom(t) && (t.IsSerializable || t.IsEnum || t.IsInterface || t.Assembly == typeof(object).Assembly || t.Assembly == typeof(JsonUtility).Assembly || typeof(Object).IsAssignableFrom(t));
        }

        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);

        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, readOptions);

        public static object FromJson(string json, System.Type type) => JsonSerializer.Deserialize(json, type, readOptions);
    }
}
