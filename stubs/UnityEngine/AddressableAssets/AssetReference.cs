// Stand-in for UnityEngine.AddressableAssets.AssetReference: a serialized reference to an addressable asset.
using System;

namespace UnityEngine.AddressableAssets
{
    [Serializable]
    public class AssetReference
    {
    }
}
