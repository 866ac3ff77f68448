public enum SettingsOptions
{
	TerrainTextureQuality,
	AnisotropicTextures,
	VoxelTerrainMeshQuality
}
