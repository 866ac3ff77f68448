public enum MenuType
{
	MainMenu,
	Pause,
	Settings,
	Inventory,
	TechTree
}
