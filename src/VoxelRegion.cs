/*
 * Serializable box from min to max cells, with a material and a consumption flag.
 */
using System;
using UnityEngine;

[Serializable]
public class VoxelRegion
{
    public Vector3Int min;
    public Vector3Int max;
    public VoxelMaterial material;
    public bool consumptionBlock;
}
