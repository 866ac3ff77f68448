/*
 * Menu that pairs the player's inventory with the crafting recipe page. Opening points the shared
 * inventory display at the local player's server inventory and turns on its per-frame refresh. It
 * also opens and focuses the recipe page with a list rebuild, and sends a quest action for opening
 * the crafting menu. Closing turns the display refresh and the page focus back off.
 */
using UnityEngine;

public class InventoryAndCraftingUI : UIMenu
{
	[SerializeField] public UIMenu craftingPageParent;
	[SerializeField] public RecipePageUI recipePage;

	public bool isOpen;

	public override void OnOpen()
	{
		base.OnOpen();
		isOpen = true;
		InventoryUI.instance.shownInventory = Player.instance.networkedPlayer.serverInventory;
		InventoryUI.instance.mainMenuActive = true;
		craftingPageParent.OnOpen();
		recipePage.Open();
		recipePage.hasFocus = true;
		recipePage._needRebuildList = true;
		NetworkLibrary.NetworkAction(new QuestStatusAction { info = new EmptyNetworkInfo(), questCompleted = QuestStatusAction.ClientAuthQuests.OpenMenu, extraData = (int)QuestStatusAction.QuestMenus.Crafting });
	}

	public override void OnClose(bool closeCarouselUI = true)
	{
		base.OnClose(closeCarouselUI);
		isOpen = false;
		InventoryUI.instance.mainMenuActive = false;
		craftingPageParent.OnClose(closeCarouselUI);
		recipePage.hasFocus = false;
		recipePage.Close();
	}

	/// <summary>
	/// Locking and then unlocking in one call moves the cursor to screen center and then frees it.
	/// </summary>
	public void ForceCenterMouse()
	{
		Cursor.lockState = CursorLockMode.Locked;
		Cursor.lockState = CursorLockMode.None;
	}
}
