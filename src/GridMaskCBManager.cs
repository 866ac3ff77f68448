/*
 * Collects, from an editor-only inspector button, every enabled renderer that uses targetMaterial
 * on a layer in layerMask. Their world matrices are grouped by shared mesh into serialized
 * InstancedGroup entries, ready for instanced drawing. Awake only creates the property block. The
 * collecting method switches the component on once the groups are stored.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Rendering;

using NaughtyAttributes;

public class GridMaskCBManager : MonoBehaviour
{
    [SerializeField]
    public List<InstancedGroup> instancedGroups;
    [SerializeField]
    public Material targetMaterial;
    /// <summary>
    /// This is int.MaxValue, so every bit except the top one is set: layers 0 to 30 pass and layer
    /// 31 does not.
    /// </summary>
    [SerializeField]
    public LayerMask layerMask = 2147483647;
    public MaterialPropertyBlock propBlock;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake()
    {
        propBlock = new MaterialPropertyBlock();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    [Button("Find All Active Renderers", EButtonEnableMode.Editor)]
    public void FindAllActiveRenderers()
    {
        // The key is the mesh instance ID, so renderers that share one mesh asset end up in the
        // same matrix list.
        Dictionary<int, List<Matrix4x4>> dictionary = new Dictionary<int, List<Matrix4x4>>();
        Renderer[] array = UnityEngine.Object.FindObjectsByType<Renderer>(FindObjectsInactive.Exclude, FindObjectsSortMode.None);
        foreach (Renderer renderer in array)
        {
            // The layer test shifts 1 by the object's layer and checks that bit against the mask.
            if (renderer.enabled && renderer.sharedMaterial == targetMaterial && (layerMask & (1 << renderer.gameObject.layer)) != 0)
            {
                MeshFilter component = renderer.GetComponent<MeshFilter>();
                if (component != null)
                {
                    int instanceID = component.sharedMesh.GetInstanceID();
                    if (!dictionary.ContainsKey(instanceID))
                    {
                        dictionary.Add(instanceID, new List<Matrix4x4>());
                    }

                    dictionary[instanceID].Add(component.transform.localToWorldMatrix);
                }
            }
        }

        // The second pass looks for a MeshFilter whose mesh matches the key, to read the mesh and
        // its submesh count. If no match is found, it falls back to the first renderer's filter.
        foreach (int key in dictionary.Keys)
        {
            InstancedGroup item = default;

            MeshFilter component = array[0].GetComponent<MeshFilter>();
            foreach (Renderer renderer2 in array)
            {
                MeshFilter filter = renderer2.GetComponent<MeshFilter>();
                if (filter != null && filter.sharedMesh != null && filter.sharedMesh.GetInstanceID() == key)
                {
                    component = filter;
                    break;
                }
            }

            item.mesh = component.sharedMesh;
            item.submeshCount = component.sharedMesh.subMeshCount;
            // Example: three renderers sharing one mesh produce a single group with 3 matrices and
            // numInstances 3.
            item.transformMatrices = dictionary[key].ToArray();
            item.numInstances = dictionary[key].Count;
            // New groups are appended after any entries already in the list; the list is not
            // cleared first.
            instancedGroups.Add(item);
        }

        enabled = true;
    }

    [Serializable]
    public struct InstancedGroup
    {
        public Mesh mesh;
        public int submeshCount;
        public Matrix4x4[] transformMatrices;
        public int numInstances;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public InstancedGroup(Mesh mesh, int submeshCount, Matrix4x4[] transformMatrices)
        {
            this.mesh = mesh;
            this.submeshCount = submeshCount;
            this.transformMatrices = transformMatrices;
            // The instance count always mirrors the array length. FindAllActiveRenderers fills the
            // fields directly rather than through this constructor.
            numInstances = transformMatrices.Length;
        }
    }
}
