// Stand-in for UnityEngine.LayerMask: a bit mask of the 32 layers; the built-in names, project names take free layers as first asked.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        static readonly List<string> layerNames = new List<string> { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null };

        public int value;

        public static int NameToLayer(string layerName)
        {
            lock (layerNames)
            {
                int layer = string.IsNullOrEmpty(layerName) ? -1 : layerNames.IndexOf(layerName);
                if (layer < 0 && !string.IsNullOrEmpty(layerName) && layerNames.Count < 32)
                {
                    layer = layerNames.Count;
                    layerNames.Add(layerName);
                }
                return layer;
            }
        }

        public static implicit operator int(LayerMask mask) => mask.value;

        public static implicit operator LayerMask(int intVal) => new LayerMask { value = intVal };
    }
}
