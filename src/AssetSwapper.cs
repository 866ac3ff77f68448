/*
 * ScriptableObject asset, created from the Tools menu, that stores an inspector-editable list of
 * find/replace prefab pairs.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Asset Swapper", menuName = "Tools/Asset Swapper")]
public class AssetSwapper : ScriptableObject
{
    [System.Serializable]
    public class FindReplacePair
    {
        [Tooltip("For reestablishing prefab references if they disappear for some reason")]
        public bool useReplacePrefabName = false;
        /// <summary>
        /// The inspector hides findPrefab while useReplacePrefabName is set, but its stored value
        /// stays.
        /// </summary>
        [NaughtyAttributes.HideIf("useReplacePrefabName"), NaughtyAttributes.AllowNesting]
        public GameObject findPrefab;
        public GameObject replacePrefab;
    }

    [SerializeField]
    public List<FindReplacePair> findReplacePairs = new List<FindReplacePair>();
}
