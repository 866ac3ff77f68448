/*
 * Partial builder data: material costs, placement direction, power tuning values, and a runtime
 * build mode that is excluded from serialization.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract partial class BuilderInfo
{
    [Serializable]
    public struct BuildingMaterial
    {
        public ResourceInfo item;
        public int amount;
    }

    public List<BuildingMaterial> buildingMaterials = new List<BuildingMaterial>();

    public bool cannotBuild;

    public BuildableType buildableType;

    public Vector3Int dir = new Vector3Int(0, 0, 1);

    public float maxPowerLevel = 1f;

    public float powerBuildupRate = 0.1f;

    public float optimalPower = 0.8f;

    [NonSerialized]
    public BuildMode buildMode;

    public bool IsVariantAllowedByGameMode(int index)
    {
        // True only for an in-range index into existing variation data whose entry is not
        // redacted.
        return variationData != null && index >= 0 && index < variationData.Length && !variationData[index].isRedacted;
    }
}
