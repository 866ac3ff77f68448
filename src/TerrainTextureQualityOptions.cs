/// <summary>
/// Terrain texture quality choices: High is 0 and Low is 1.
/// </summary>
public enum TerrainTextureQualityOptions
{
	High,
	Low
}
