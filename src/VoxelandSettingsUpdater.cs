/*
 * Applies graphics settings read through PlayerPrefsUtils to a Voxeland terrain. Start subscribes
 * three handlers to settings-change events and applies texture quality once; OnDestroy removes the
 * same handlers. The texture quality handler swaps the chunk material and each
 * VoxelandMaterialEmbedSetter's materials for their high or low variants, then rebakes the map.
 * The anisotropic handler rebuilds the material list from the chunk material's texture set, and
 * the mesh quality handler picks one of four chunk mesh templates and rebakes the mesh.
 */
using System;
using Voxeland5;
using UnityEngine;

public class VoxelandSettingsUpdater : MonoBehaviour
{
    public Voxeland voxeland;
    public VoxelandMaterialQualitySettingsData materialQualitySettings;

    public void Start()
    {
        EventSystem.current.AddListener(EVENT.TerrainTextureQualityChanged, OnTerrainTextureQualityChanged);
        EventSystem.current.AddListener(EVENT.AnisotropicTextureSettingChanged, OnAnisotropicTextureSettingChanged);
        EventSystem.current.AddListener(EVENT.VoxelMeshQualitySettingsChanged, OnVoxelMeshQualitySettingsChanged);
        // Only texture quality is applied at start; the anisotropic and mesh settings wait for
        // their events.
        OnTerrainTextureQualityChanged();
    }
    
    public void OnDestroy()
    {
        // Removes the same handlers registered in Start, so the destroyed component stops
        // receiving these events.
        EventSystem.current.RemoveListener(EVENT.TerrainTextureQualityChanged, OnTerrainTextureQualityChanged);
        EventSystem.current.RemoveListener(EVENT.AnisotropicTextureSettingChanged, OnAnisotropicTextureSettingChanged);
        EventSystem.current.RemoveListener(EVENT.VoxelMeshQualitySettingsChanged, OnVoxelMeshQualitySettingsChanged);
    }

    public void OnTerrainTextureQualityChanged()
    {
        // Any option other than Low counts as high quality.
        var lowQuality = PlayerPrefsUtils.GetVariantSetting<TerrainTextureQualityOptions>
            (SettingsOptions.TerrainTextureQuality) == 
            TerrainTextureQualityOptions.Low;
        
        // If the current material is not in any lookup pair, GetQualityMaterial returns null and
        // that null is assigned.
        voxeland.settings.VOXELAND_CHUNK_MATERIAL = materialQualitySettings.GetQualityMaterial(
            voxeland.settings.VOXELAND_CHUNK_MATERIAL, !lowQuality);

        var vmes = voxeland.GetComponents<VoxelandMaterialEmbedSetter>();
        if (vmes is null)
            return;

        foreach (var vme in vmes)
        {
            vme.blockColoringMat = materialQualitySettings.GetQualityMaterial(
                vme.blockColoringMat, !lowQuality);
            vme.previewMat = materialQualitySettings.GetQualityMaterial(
                vme.previewMat, !lowQuality);
        }

        // Rebakes after all materials are swapped, so the map is rebuilt with the new set.
        voxeland.RebakeMap();
    }

    public void OnAnisotropicTextureSettingChanged()
    {
        var anisoSetting = PlayerPrefsUtils.GetVariantSetting<AnisotropicTexturesOptions>
            (SettingsOptions.AnisotropicTextures);

        // Cleared and refilled with one entry per material of the chunk material's texture set, in
        // the same order.
        voxeland.materials.Clear();
                
        foreach (var material in voxeland.settings.VOXELAND_CHUNK_MATERIAL.GetTexturesSet().materials)
        {                    
            Texture2D overrideDiffuse = material.textureA;
            
            VoxelandMaterial newMaterial = new VoxelandMaterial(
                overrideDiffuse ? overrideDiffuse : material.textureA,
                material.textureA_variation, 
                material.textureB, 
                material.textureB_variation);
                        
            newMaterial.extraTextures = material.extraTextures;
            newMaterial.color = material.color;
            newMaterial.colorize = material.colorize;
            newMaterial.tiling = material.tiling;
            
            // Each missing map falls back to the matching Voxeland default texture.
            if (material.normal)							newMaterial.normal = material.normal;							else newMaterial.normal = Voxeland.defaultNormal;
            if (material.displacement != null)				newMaterial.displacement = material.displacement;				else newMaterial.displacement = Voxeland.defaultDispl;
            if (material.reflectionMask != null)			newMaterial.reflectionMask = material.reflectionMask;			else newMaterial.reflectionMask = Voxeland.defaultReflect;
            if (material.specularMask != null)				newMaterial.specularMask = material.specularMask;				else newMaterial.specularMask = Voxeland.defaultSpecularMask;
            if (material.emissionTex != null)				newMaterial.emissionTex = material.emissionTex;					else newMaterial.emissionTex = Voxeland.defaultEmission;
            if (material.grassDensityColor != null)			newMaterial.grassDensityColor = material.grassDensityColor;		else newMaterial.grassDensityColor = Voxeland.defaultGrassDensity;
            if (material.grassShapeIndexMask != null)		newMaterial.grassShapeIndexMask = material.grassShapeIndexMask;	else newMaterial.grassShapeIndexMask = Voxeland.defaultGrassShapeIndexMask;
            if (material.grassDensityMask != null)			newMaterial.grassDensityMask = material.grassDensityMask;		else newMaterial.grassDensityMask = Voxeland.defaultGrassDensityMask;

            // Off maps to flag 0, High to 1, and any other value to 2.
            newMaterial.SetAnisoTextureFlags(anisoSetting == AnisotropicTexturesOptions.Off ? 0 : 
                anisoSetting == AnisotropicTexturesOptions.High ? 1 : 
                2);
            
            voxeland.materials.Add(newMaterial);
        }

        voxeland.UpdateTexturesSync();
    }

    public void OnVoxelMeshQualitySettingsChanged()
    {
        // Whether the current template's name contains "Detailed" decides which pair of templates
        // is chosen. Example: such a template with Low quality picks
        // defaultChunkMeshTemplateSimpleDetailed.
        var v5Tex = voxeland.settings.VOXELAND_CHUNK_MESH_TEMPLATE.name.Contains("Detailed");

        var val = PlayerPrefsUtils.GetVariantSetting<VoxelTerrainMeshQualityOptions>
            (SettingsOptions.VoxelTerrainMeshQuality);

        Mesh vmesh = val != VoxelTerrainMeshQualityOptions.Low ?   
            (v5Tex ? voxeland.defaultChunkMeshTemplateDetailed : voxeland.defaultChunkMeshTemplate) :
            (v5Tex ? voxeland.defaultChunkMeshTemplateSimpleDetailed : voxeland.defaultChunkMeshTemplateSimple);    
        
        // Any quality other than Low uses the non-simple template, but only High turns on vertex
        // smoothing.
        bool scaleY = val == VoxelTerrainMeshQualityOptions.High;
        
        voxeland.settings.VOXELAND_CHUNK_MESH_TEMPLATE = vmesh;

        foreach (var chunk in voxeland.chunks.list)
            chunk.collider = null; //Avoid error

        voxeland.settings.VERTEX_SMOOTHING_ENABLED = scaleY;

        // With a stylebook assigned, the mesh is not rebaked here.
        if(!voxeland.stylebook)
            voxeland.RebakeMesh();
    }
}
