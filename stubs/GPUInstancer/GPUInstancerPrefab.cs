// Stand-in for GPUInstancer's prefab and prototype: a prefab marked for GPU instancing and the prototype that describes it.
using UnityEngine;

namespace GPUInstancer
{
    public class GPUInstancerPrefabPrototype : ScriptableObject
    {
        public GameObject prefabObject;
        public string hierarchyPath;
    }

    public class GPUInstancerPrefab : MonoBehaviour
    {
        public GPUInstancerPrefabPrototype prefabPrototype;
    }
}
