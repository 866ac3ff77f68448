/// <summary>
/// Three settings tabs: offline, multiplayer and endless.
/// </summary>
public enum GameSettingsTab
{
	Offline,
	Multiplayer,
	Endless
}
