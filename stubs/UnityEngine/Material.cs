// Stand-in for UnityEngine.Material, Shader and MaterialPropertyBlock: shader property values kept by property id; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        static readonly Dictionary<int, object> globals = new Dictionary<int, object>();

        public static int PropertyToID(string name)
        {
            if (!ids.TryGetValue(name, out int id))
            {
                id = ids.Count + 1;
                ids[name] = id;
            }
            return id;
        }

        public static void SetGlobalColor(int nameID, Color value) => globals[nameID] = value;

        public static void SetGlobalFloat(int nameID, float value) => globals[nameID] = value;

        public static void SetGlobalVector(int nameID, Vector4 value) => globals[nameID] = value;
    }

    public class Material : Object
    {
        readonly Dictionary<int, object> values = new Dictionary<int, object>();
        readonly List<string> keywords = new List<string>();

        public void SetInt(string name, int value) => values[Shader.PropertyToID(name)] = value;

        public void SetVector(string name, Vector4 value) => values[Shader.PropertyToID(name)] = value;

        public void SetMatrix(string name, Matrix4x4 value) => values[Shader.PropertyToID(name)] = value;

        public Vector4 GetVector(string name) => values.TryGetValue(Shader.PropertyToID(name), out object value) ? (Vector4)value : Vector4.zero;

        public Matrix4x4 GetMatrix(string name) => values.TryGetValue(Shader.PropertyToID(name), out object value) ? (Matrix4x4)value : Matrix4x4.identity;

        /// <summary>
        /// True only when a Color is stored under this name on this material, which none of the
        /// setters here stores; Unity checks the shader for a colour property.
        /// </summary>
        public bool HasColor(string name) => values.TryGetValue(Shader.PropertyToID(name), out object value) && value is Color;

        public void EnableKeyword(string keyword)
        {
            if (!keywords.Contains(keyword))
            {
                keywords.Add(keyword);
            }
        }
    }

    public sealed class MaterialPropertyBlock
    {
        readonly Dictionary<int, object> values = new Dictionary<int, object>();

        public void SetFloat(string name, float value) => SetFloat(Shader.PropertyToID(name), value);

        public void SetFloat(int nameID, float value) => values[nameID] = value;

        public void SetVector(string name, Vector4 value) => SetVector(Shader.PropertyToID(name), value);

        public void SetVector(int nameID, Vector4 value) => values[nameID] = value;

        public void SetColor(string name, Color value) => values[Shader.PropertyToID(name)] = value;
    }
}
