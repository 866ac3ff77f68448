// Stand-in for UnityEngine.Resources: loads an asset from Resources/<path>.json beside the program, as real JSON of its fields, once: a path gives the same asset after.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type type)
        {
            if (loaded.TryGetValue(path, out Object asset))
            {
                return asset;
            }
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            if (!File.Exists(file))
            {
                return null;
            }
            asset = (Object)JsonUtility.FromJson(File.ReadAllText(file), type);
            asset.name = Path.GetFileName(path);
            loaded[path] = asset;
            return asset;
        }
    }
}
