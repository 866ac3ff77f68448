// Stand-in for UnityEngine.JsonUtility: real JSON of an object's fields; a shared asset is read once and referenced by "$ref", another asset file by "<field>$asset".
using System.Collections;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public static class JsonUtility
    {
        /// <summary>
        /// Public settable properties are written and private fields are skipped, unlike Unity's
        /// JsonUtility, which writes public and SerializeField fields only and never properties.
        /// </summary>
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, IgnoreReadOnlyProperties = true, TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { info => { foreach (var p in info.Properties.Where(p => !IsSerialized(p.PropertyType)).ToList()) info.Properties.Remove(p); }, AssetReferences } } };
        static readonly JsonSerializerOptions readOptions = new JsonSerializerOptions(options) { ReferenceHandler = System.Text.Json.Serialization.ReferenceHandler.Preserve };

        static bool IsSerialized(System.Type type)
        {
            System.Type t = type.IsArray ? type.GetElementType() : type;
            return !typeof(System.Delegate).IsAssignableFrom(t) && (t.IsSerializable || t.IsEnum || t.IsInterface || t.Assembly == typeof(object).Assembly || t.Assembly == typeof(JsonUtility).Assembly || typeof(Object).IsAssignableFrom(t));
        }

        static void AssetReferences(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object)
            {
                return;
            }
            foreach (JsonPropertyInfo property in info.Properties.Where(p => p.Set != null && typeof(Object).IsAssignableFrom(ElementType(p.PropertyType))).ToList())
            {
                System.Type element = ElementType(property.PropertyType);
                System.Action<object, object> set = property.Set;
                // Unity's JsonUtility has no such "<field>$asset" key; here it names an asset that
                // Resources.Load puts into the field.
                JsonPropertyInfo asset = info.CreateJsonPropertyInfo(element == property.PropertyType ? typeof(string) : typeof(string[]), property.Name + "$asset");
                asset.Set = (target, value) =>
                {
                    if (value is string path)
                    {
                        set(target, Resources.Load(path, element));
                        return;
                    }
                    var list = (IList)System.Activator.CreateInstance(property.PropertyType);
                    foreach (string each in (string[])value)
                    {
                        list.Add(Resources.Load(each, element));
                    }
                    set(target, list);
                };
                info.Properties.Add(asset);
            }
        }

        static System.Type ElementType(System.Type type) => type.IsGenericType && type.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>) ? type.GetGenericArguments()[0] : type;

        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);

        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, readOptions);

        public static object FromJson(string json, System.Type type) => JsonSerializer.Deserialize(json, type, readOptions);
    }
}
