/// <summary>
/// Adjustable settings, passed as the first argument of SettingsMenu's static setters.
/// </summary>
public enum SettingsOptions
{
	TerrainTextureQuality,
	AnisotropicTextures,
	VoxelTerrainMeshQuality,
	CatSounds,
	VoiceSounds,
	MusicVolume
}
