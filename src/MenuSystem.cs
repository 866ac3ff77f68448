using System.Collections.Generic;

public static class MenuSystem
{
	public static readonly List<MenuType> openMenus = new List<MenuType>();

	public static GenericMachineInstanceRef openMachine;

	public static bool isPlayerContext => openMenus.Count == 0;

	public static void OpenMenu(MenuType menu, object data, bool closeOthers)
	{
		if (closeOthers)
		{
			openMenus.Clear();
		}
		if (!openMenus.Contains(menu))
		{
			openMenus.Add(menu);
		}
	}

	public static void Close(MenuType menu)
	{
		openMenus.Remove(menu);
	}

	public static void CloseMachine()
	{
		openMachine = GenericMachineInstanceRef.Null;
	}
}
