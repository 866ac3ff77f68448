/*
 * Reads player 0's input through Rewired each frame and routes it. Menu actions toggle their
 * menus, numbered toolbar actions select slots, and the Use action drives the selected tool's
 * press, hold and release callbacks. Initialize must be called before the static instance is set.
 * BarCheck turns the null-info sentinel in barResource into a plain null.
 */
using Rewired;
using UnityEngine;

public class InputHandler : MonoBehaviour
{
	public static InputHandler instance;

	public ResourceInfo barResource;

	public void Initialize()
	{
		instance = this;
	}

	public bool GetAltButtonPressed()
	{
		return ReInput.players.GetPlayer(0).GetButton("Alt");
	}

	public bool GetInteractBindInUse()
	{
		return ReInput.players.GetPlayer(0).GetButton("Interact");
	}

	public void Update()
	{
		// Nothing runs until a local player exists, because the toolbar and equipment are read
		// from it.
		if (Player.instance == null)
			return;
		Rewired.Player input = ReInput.players.GetPlayer(0);
		ToggleMenu(input, RewiredConsts.Action.PauseMenu, MenuType.Pause);
		ToggleMenu(input, RewiredConsts.Action.Inventory, MenuType.Inventory);
		ToggleMenu(input, RewiredConsts.Action.TechTree, MenuType.TechTree);
		ToggleMenu(input, RewiredConsts.Action.MoleMenu, MenuType.Mole);
		ToggleMenu(input, RewiredConsts.Action.MoleSizeMenu, MenuType.MoleSize);
		// Toolbar action names are the base name plus a 1-based number, so slot 0 reads the action
		// ending in 1.
		for (int slot = 0; slot < PlayerToolbar.MaximumSlotsPerArea; slot++)
		{
			if (input.GetButtonDown(RewiredConsts.Action.ToolbarSlot + (slot + 1)))
				Player.instance.toolbar.Select(slot);
		}
		EquippableResourceInfo tool = Player.instance.equipment.selected;
		// Tool input is skipped outside the player context, or when ProcessSpecialInput returns
		// true for this frame.
		if (tool == null || !MenuSystem.isPlayerContext || tool.ProcessSpecialInput())
			return;
		// Press, hold and release are exclusive within a frame, so on the down frame only OnPress
		// fires.
		if (input.GetButtonDown(RewiredConsts.Action.Use))
			tool.OnPress();
		else if (input.GetButton(RewiredConsts.Action.Use))
			tool.OnHold();
		else if (input.GetButtonUp(RewiredConsts.Action.Use))
			tool.OnRelease();
	}

	/// <summary>
	/// A second press of the same action closes a menu that is already open.
	/// </summary>
	public void ToggleMenu(Rewired.Player input, string action, MenuType menu)
	{
		if (!input.GetButtonDown(action))
			return;
		if (MenuSystem.openMenus.Contains(menu))
			MenuSystem.Close(menu);
		else
			MenuSystem.OpenMenu(menu, null, true);
	}

	public void BarCheck()
	{
		if (barResource == ResourceInfo.nullInfo)
			barResource = null;
	}

	public void RefreshBarAmount(ResourceInfo resource)
	{
		barResource = resource;
	}
}
