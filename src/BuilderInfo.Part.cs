using System;
using System.Collections.Generic;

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

    [NonSerialized]
    public BuildMode buildMode;

    public bool IsVariantAllowedByGameMode(int index)
    {
        return variationData != null && index >= 0 && index < variationData.Length && !variationData[index].isRedacted;
    }
}
