/*
 * Asset listing pairs of high and low quality terrain materials, so that either member of a pair
 * can be swapped for the one matching a quality setting.
 */
using System;
using UnityEngine;

[CreateAssetMenu (fileName = "VoxelandMaterialQualitySettingsData", menuName = "Voxel Terrain/Voxeland Material Quality SettingsData", order = 1)]
public class VoxelandMaterialQualitySettingsData : ScriptableObject
{ 
    [Serializable]
    public class VoxelandMaterialLookup 
    {
        public Material highQualityMaterial;
        public Material lowQualityMaterial;
    }

    public VoxelandMaterialLookup[] materialLookup;

    public Material GetQualityMaterial(Material sourceMaterial, bool high)
    {
        foreach (var material in materialLookup)
        {
            // Matches by reference against either member, so passing the high material with high
            // true returns it unchanged. The first pair containing the material wins, and null is
            // returned when no pair contains it.
            if (material.highQualityMaterial == sourceMaterial ||
                material.lowQualityMaterial == sourceMaterial)
            {
                return high ? material.highQualityMaterial : material.lowQualityMaterial;
            }
        }

        return null;
    }
}
