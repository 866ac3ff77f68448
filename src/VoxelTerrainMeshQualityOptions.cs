/// <summary>
/// Lists three mesh quality levels, with High first at value 0.
/// </summary>
public enum VoxelTerrainMeshQualityOptions
{
	High,
	Medium,
	Low
}
