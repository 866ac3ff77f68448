/*
 * Payload wrapping a dig request. Dig reads the resource at cell (i,j,k), records it into dig, and
 * removes the voxel entry.
 */
using System;
using UnityEngine;

[Serializable]
public class HitVoxelInfo : NetworkActionInfo
{
    public NetworkDigAction dig;

    public override void ProcessOnClient()
    {
        Dig();
        ActionProcessed = true;
    }

    public bool Dig()
    {
        Vector3Int cell = new Vector3Int(dig.i, dig.j, dig.k);
        // With no resource at the cell, Dig returns false and leaves dig unchanged.
        if (!GameData.GetResource_RepFast(cell, 0, out ushort placeType, out ushort amount))
            return false;
        dig.previousMaterial = placeType;
        dig.materialID = 0;
        dig.resourceType = placeType;
        dig.resourceQuantity = amount;
        // When infiniteOre is on, the voxel stays unless it holds the null resource.
        if (!GameData.infiniteOre || placeType == ResourceInfo.nullInfo.UniqueId)
            GameData.voxelTypes.Remove(cell);
        return true;
    }

    public override string ToString()
    {
        return $"cell: ({dig.i}, {dig.j}, {dig.k}), material: {dig.previousMaterial}";
    }
}
