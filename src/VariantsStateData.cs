using System;

using System.Collections.Generic;
using System.Runtime.CompilerServices;

using UnityEngine;

using Logging = Logs.Logging;
using ASSERT = Logs.ASSERT;

[CreateAssetMenu]
public class VariantsStateData : ScriptableObject
{
    public const string ASSET_PATH = "Assets/Data/VariantsStateData/Variants State Data.asset";

    [Serializable]
    public struct Entry
    {
        // only serialized in the editor, this is just to make the data easier to browse in the editor
        [SerializeField, HideInInspector]
        public string _name;

        [Tooltip("Which building does this variant belong to")]
        public BuilderInfo BuilderInfo;
        
        [Tooltip("Corresponds to the variant's Game Object name inside the Machine Template")]
        public string VariantName; 

        [Tooltip("Whether this variant should be included in the game, and in the build.\n"
            + "If this is FALSE then the variant will be excluded from the game when baking the template's data.")]
        public bool IsAvailable;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnValidate(int index)
        {
            _name = $"{index}-{BuilderInfo.ToString()}-{VariantName}-{(IsAvailable ? "AVAILABLE" : "NO")}";
        }
    }

    [SerializeField]
    public List<Entry> _variants;

    /// <summary>
    /// Gets the raw preference data
    /// Avoid using this outside of editor code.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static VariantsStateData Editor_GetInstance()
    {
#if UNITY_EDITOR
        return UnityEditor.AssetDatabase.LoadAssetAtPath<VariantsStateData>(ASSET_PATH);
#else
        return null;
#endif
    }

    /// <summary>
    /// Gets a copy of the raw data.
    /// Used when baking data to update the internal machine template state whence the code below
    /// reads from.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public List<Entry> GetEntriesCopy()
    {
        return new List<Entry>(_variants);
    }

    /// <summary>
    /// To be called by a definition when initing
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool TryGetIsVariantAvailableInGame(BuilderInfo builderInfo, string variantName, out bool isAvailable)
    {
        for (int i = 0; i < _variants.Count; ++i)
        {
            Entry entry = _variants[i];
            if (entry.BuilderInfo == builderInfo && entry.VariantName == variantName)
            {
                isAvailable = entry.IsAvailable;
                return true;
            }
        }

        isAvailable = default;
        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnValidate()
    {
        for (int i = 0; i < _variants.Count; ++i)
        {
            Entry e = _variants[i];
            e.OnValidate(i);
            _variants[i] = e;
        }
    }
}
