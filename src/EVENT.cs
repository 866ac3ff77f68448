public enum EVENT
{
	FinishedLoadingScreen,
	SetLoadingScreenLevelPrompt,
	ShowMultiplayerSettingChanged,
	SpecificScreenClosing
}
