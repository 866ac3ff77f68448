/*
 * Describes a voxel by its material type and resource. The shared Air instance pairs the Air type
 * with ResourceInfo.nullInfo, and World returns it for cells that have no stored voxel.
 */
using System;

[Serializable]
public class VoxelMaterial
{
    public enum MaterialType
    {
        Air,
        Dirt,
        Stone,
        Metal,
        Reinforced,
        Gravel,
        Sand
    }

    public static readonly VoxelMaterial Air = new VoxelMaterial { matType = MaterialType.Air, resourceType = ResourceInfo.nullInfo };

    public MaterialType matType;
    public ResourceInfo resourceType;
}
