/// <summary>
/// Identifies each menu that MenuSystem can track as open.
/// </summary>
public enum MenuType
{
	MainMenu,
	Pause,
	Settings,
	Inventory,
	TechTree,
	Mole,
	MoleSize
}
