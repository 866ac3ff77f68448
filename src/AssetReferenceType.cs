/// <summary>
/// Asset reference kinds, with None as the zero default value.
/// </summary>
public enum AssetReferenceType : int
{
    None = 0,
    CompressedVoxelData = 1,
    BiomeDefinition = 2
}
