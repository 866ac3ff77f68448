// Stand-in for UnityEngine.Resources: loads an asset from Resources/<path>.json beside the program, as real JSON of its fields.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            if (!File.Exists(file))
            {
                return null;
            }
            T asset = JsonUtility.FromJson<T>(File.ReadAllText(file));
            asset.name = Path.GetFileName(path);
            return asset;
        }
    }
}
