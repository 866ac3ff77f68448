// Stand-in for GPUInstancer.GPUInstancerPrefabManager, a GPU instancing renderer: keeps its prototypes, runtime groups, matrices and property buffers.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GPUInstancer
{
    /// <summary>
    /// The prefab manager only records calls (prototypes, group slots, matrices and buffer values
    /// are kept in memory) and draws nothing, where GPU Instancer renders the registered instances.
    /// </summary>
    public enum TransitionType
    {
        FadeTransition,
        DoNotTransition,
    }

    public class GPUInstancerPrefabManager : MonoBehaviour
    {
        public List<GPUInstancerPrefabPrototype> prefabList = new List<GPUInstancerPrefabPrototype>();
        public bool useLODGroups;
        public TransitionType transitionType;

        readonly HashSet<GPUInstancerPrefabPrototype> initialized = new HashSet<GPUInstancerPrefabPrototype>();
        readonly List<GPUInstancerPrefabPrototype> runtimeGroups = new List<GPUInstancerPrefabPrototype>();
        readonly Dictionary<int, object> matrices = new Dictionary<int, object>();
        readonly Dictionary<(int, string), object> buffers = new Dictionary<(int, string), object>();

        public void InitializeRuntimeDataAndBuffers(GPUInstancerPrefabPrototype prototype)
        {
            initialized.Add(prototype);
        }

        public int AddRuntimeModification(GPUInstancerPrefabPrototype prototype)
        {
            int free = runtimeGroups.IndexOf(null);
            if (free < 0)
            {
                runtimeGroups.Add(prototype);
                return runtimeGroups.Count - 1;
            }
            runtimeGroups[free] = prototype;
            return free;
        }

        public void RemoveRuntimeModification(int groupId)
        {
            if (groupId >= 0 && groupId < runtimeGroups.Count)
            {
                runtimeGroups[groupId] = null;
            }
            matrices.Remove(groupId);
            buffers.Keys.Where(k => k.Item1 == groupId).ToList().ForEach(k => buffers.Remove(k));
        }

        public void SetMatrices(int groupId, object groupMatrices)
        {
            matrices[groupId] = groupMatrices;
        }

        public void SetVariableProperty(int groupId, string bufferName, object values)
        {
            buffers[(groupId, bufferName)] = values;
        }
    }
}
