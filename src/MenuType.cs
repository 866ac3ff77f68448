public enum MenuType
{
	MainMenu,
	Pause,
	Settings,
	Mole,
	MoleSize
}
