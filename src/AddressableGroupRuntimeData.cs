/*
 * ScriptableObject asset, creatable from the Addressables create menu, that stores an array of
 * baked groups, each holding an AssetReference array and an AssetReferenceType array.
 */
using UnityEngine;
using UnityEngine.AddressableAssets;

[CreateAssetMenu(fileName = "AddressableGroupRuntimeData", menuName = "Addressables/AddressableGroupRuntimeData")]
public class AddressableGroupRuntimeData : ScriptableObject
{
    [System.Serializable]
    public class BakedLoadData
    {
        public AssetReference[] references;
        public AssetReferenceType[] types;
    }
    public BakedLoadData[] bakedReferences;
}
