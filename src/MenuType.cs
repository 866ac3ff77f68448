public enum MenuType
{
	MainMenu,
	Pause,
	Settings
}
