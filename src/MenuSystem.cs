/*
 * Static registry of open menus and their UI objects. OpenMenu can close every open menu first,
 * then adds the requested menu once and calls its OnOpen; Close removes a menu and calls its
 * OnClose. The player context holds only while no menu is open.
 */
using System.Collections.Generic;

public static class MenuSystem
{
	public static readonly List<MenuType> openMenus = new List<MenuType>();

	public static readonly Dictionary<MenuType, UIMenu> menus = new Dictionary<MenuType, UIMenu>();

	public static GenericMachineInstanceRef openMachine;

	public static bool isPlayerContext => openMenus.Count == 0;

	public static void OpenMenu(MenuType menu, object data, bool closeOthers)
	{
		if (closeOthers)
		{
			// Iterates a copy because Close removes items from the list being walked.
			foreach (MenuType open in openMenus.ToArray())
			{
				Close(open);
			}
		}
		if (!openMenus.Contains(menu))
		{
			openMenus.Add(menu);
			// A menu with no registered UI is still tracked as open.
			if (menus.TryGetValue(menu, out UIMenu ui) && ui != null)
			{
				ui.OnOpen();
			}
		}
	}

	public static void Close(MenuType menu)
	{
		if (openMenus.Remove(menu) && menus.TryGetValue(menu, out UIMenu ui) && ui != null)
		{
			ui.OnClose();
		}
	}

	public static void CloseMachine()
	{
		openMachine = GenericMachineInstanceRef.Null;
	}
}
