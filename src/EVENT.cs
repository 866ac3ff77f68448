/// <summary>
/// Keys that EventSystem uses to look up registered listeners; FinishedLoadingScreen is the default
/// value.
/// </summary>
public enum EVENT
{
	FinishedLoadingScreen,
	SetLoadingScreenLevelPrompt,
	ShowMultiplayerSettingChanged,
	SpecificScreenClosing,
	RefreshSettings,
	TogglePlayerNamesChanged,
	TerrainTextureQualityChanged,
	AnisotropicTextureSettingChanged,
	VoxelMeshQualitySettingsChanged
}
