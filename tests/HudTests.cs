/*
 * Drives the game's HUD and menus with simulated input inside a running session, then checks what
 * the UI shows and what the server inventory holds. Each test opens with Session.Start and closes
 * with Session.End, and most press their menu key again before ending. Press and Key hold an input
 * for one 0.02 s engine frame and then release it; Click sends a pointer click to an inventory
 * slot and runs one frame. Field reads non-public instance fields by reflection for toolbar state
 * the tests cannot reach directly.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Mirror;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class HudTests
{
    /// <summary>
    /// Holds the Rewired action on player 0 for one 0.02 s frame, releases it and runs a second
    /// frame, so the release has been processed before the caller checks the result.
    /// </summary>
    internal static void Press(string action)
    {
        Rewired.Player input = Rewired.ReInput.players.GetPlayer(0);
        input.SetButton(action, true);
        Engine.Frame(0.02f);
        input.SetButton(action, false);
        Engine.Frame(0.02f);
    }

    /// <summary>
    /// Only fields declared on the runtime type, or non-private fields it inherits, are found; for
    /// any other name GetField returns null and the GetValue call throws NullReferenceException.
    /// </summary>
    static object Field(object target, string name) => target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);

    [Fact]
    public void TheTrackerShowsTheFirstQuestTheHostSendsItsProgressAsMenusOpenAndThenTheNextQuest()
    {
        Session.Start();
        QuestUI tracker = Player.instance.uiParent.GetComponentInChildren<QuestUI>();
        // 0.6 s of play lets the tracker fill in the first quest; only row 0 is in use, so row 1
        // stays hidden.
        Session.Run(0.6f);
        Assert.Equal("Open the Inventory and the Tech Tree", tracker.tasks[0].textField.text);
        Assert.False(tracker.tasks[1].gameObject.activeSelf);

        Press(RewiredConsts.Action.Inventory);
        // Opening the inventory is one of the two menus the quest text names, so the bar sits at
        // 0.5 and keeps the white in-progress colour.
        Assert.Equal(0.5f, tracker.tasks[0].progressFill.fillAmount);
        Assert.Equal(Color.white, tracker.tasks[0].progressFill.color);

        Press(RewiredConsts.Action.TechTree);
        // The extra 0.06 s gives the finished quest time to hand over to the next one before row
        // 0's text and the quest list are read.
        Session.Run(0.06f);
        Assert.Equal("Mine Iron Ore", tracker.tasks[0].textField.text);
        Assert.Equal(new[] { "Q_Mine_Iron" }, tracker.curQuests.ConvertAll(q => q.name));
        // Toggles the tech-tree key again so the session does not end with that menu in play.
        Press(RewiredConsts.Action.TechTree);
        Session.End();
    }

    [Fact]
    public void ARowTurnsToTheCompleteColourAtFullProgressAndStopsReadingAQuestTheTrackerCleared()
    {
        Session.Start();
        QuestUI tracker = Player.instance.uiParent.GetComponentInChildren<QuestUI>();
        // Starts a quest through the player's quest system, separate from the row this test then
        // drives by hand.
        Player.instance.GetComponent<PlayerQuestSystem>().StartQuest(new QuestData { description = "Mine Iron Ore", requiredAmount = 10 });
        QuestTaskUI row = tracker.tasks[3];
        var quest = new QuestData { description = "Scan a plant", requiredAmount = 2 };
        // Row 3 is bound straight to a local quest, so its bar follows that quest's progress and
        // not the tracker's list.
        row.SetQuest(quest);
        // Progress 2 out of a required 2 gives a fill of 2 / 2 = 1, which the test expects in the
        // complete colour, green.
        quest.SetProgress(2);
        Engine.Frame(0.02f);
        Assert.Equal(1f, row.progressFill.fillAmount);
        Assert.Equal(Color.green, row.progressFill.color);

        // With curQuest cleared, the row no longer reads the quest: setting progress to 1 would
        // give 1 / 2 = 0.5, but the fill stays at 1.
        row.curQuest = null;
        quest.SetProgress(1);
        Engine.Frame(0.02f);
        Assert.Equal(1f, row.progressFill.fillAmount);
        // Hides the row this test used by hand.
        row.gameObject.SetActive(false);
        Session.End();
    }

    /// <summary>
    /// Unlike Press, no frame runs after the release, so the key-up is only seen on the next frame
    /// the caller runs.
    /// </summary>
    static void Key(KeyCode key)
    {
        Input.SetKey(key, true);
        Engine.Frame(0.02f);
        Input.SetKey(key, false);
    }

    [Fact]
    public void TheRecipePageShowsTheGamesRecipesAndTheIngredientsItsCraftKeysQueueTheSelectedRecipeCraftedInTurnAndCancelTakesOne()
    {
        NetworkedPlayer local = Session.Start();
        // Console commands give 6 of resource 1 and 3 of resource 2, enough for the three crafts
        // queued below.
        CommandTerminal.Terminal.Shell.RunCommand("add 1 6; add 2 3");
        Press(RewiredConsts.Action.Inventory);
        var menu = (InventoryAndCraftingUI)MenuSystem.menus[MenuType.Inventory];
        RecipePageUI page = menu.recipePage;
        Assert.True(menu.isVisible && page.isOpen);
        // The page lists three recipe slots, and the third sits in grid column 2 of row 0.
        Assert.Equal(new[] { "Iron Ingot", "Iron Ingot", "Copper Ore" }, page._slotsPool.ConvertAll(s => s.nameText.text));
        Assert.Equal(new Vector2Int(2, 0), page._slotsPool[2].gridCoords);
        Assert.Equal(5, page._numEmptyBackdropsUsed);
        Assert.Equal("Basics", page._headerRowsPool[0].thisText.text);
        // Only active ingredient rows are read, because rows the selected recipe does not need
        // stay in the list but are hidden.
        Assert.Equal(new[] { "2 Iron Ore", "1 Copper Ore" }, page.ingredientListUnits.FindAll(r => r.gameObject.activeSelf).ConvertAll(r => r.text.text));

        Key(KeyCode.B);
        Key(KeyCode.Space);
        // The two craft keys and the cancel button together leave exactly three crafts of recipe
        // 701 in the queue.
        page.cancelCraftingButton.GetComponent<Button>().onClick.Invoke();
        Assert.Equal(new[] { 701, 701, 701 }, Crafting.CraftingManager.craftingQueue.currentQueue.ConvertAll(r => r.recipeId));
        // 6.1 s is long enough for all three queued crafts to finish.
        Session.Run(6.1f);
        Assert.Empty(Crafting.CraftingManager.craftingQueue.currentQueue);
        // Three crafts turn 6 of resource 1 and 3 of resource 2 into 3 of resource 3, so each
        // craft uses 2 and 1 (the "2 Iron Ore, 1 Copper Ore" listed above) and makes 1.
        Assert.Equal((3, 0, 0), (local.serverInventory.GetResourceAmount(3), local.serverInventory.GetResourceAmount(1), local.serverInventory.GetResourceAmount(2)));

        // Clicking filter tab 1 selects it, and tab 0, now on its left, shows its left-unselected
        // mask.
        page.filterUI.filterUnits[1].mouseInteraction.OnPointerClick(null);
        Engine.Frame(0.02f);
        Assert.True(page.filterUI.filterUnits[1].selectedMask.gameObject.activeSelf);
        Assert.True(page.filterUI.filterUnits[0].leftUnselectedMask.gameObject.activeSelf);
        // Under this filter a single recipe remains, and the test expects its first ingredient row
        // drawn in red.
        Assert.Equal("Plantmatter", Assert.Single(page._slotsPool).nameText.text);
        Assert.Equal(Color.red, page.ingredientListUnits[0].text.color);
        // Pressing the inventory key again closes the recipe page.
        Press(RewiredConsts.Action.Inventory);
        Assert.False(page.isOpen);
        Session.End();
    }

    [Fact]
    public void HoveringARecipeSelectsItAndTheCraftKeyCraftsIt()
    {
        NetworkedPlayer local = Session.Start();
        // Gives 6 of resource 1 and nothing else.
        CommandTerminal.Terminal.Shell.RunCommand("add 1 6");
        Press(RewiredConsts.Action.Inventory);
        RecipePageUI page = ((InventoryAndCraftingUI)MenuSystem.menus[MenuType.Inventory]).recipePage;
        // Hovering slot 1 is enough to make its recipe, 702, the selected one without a click.
        page._slotsPool[1].GetComponent<MouseInteraction>().OnPointerEnter(null);
        Assert.Equal(702, page.selectedRecipe.recipeId);
        Key(KeyCode.Space);
        Assert.Equal(702, Assert.Single(Crafting.CraftingManager.craftingQueue.currentQueue).recipeId);
        Session.Run(3f);
        // One craft of 702 turns 6 of resource 1 into 5 and adds 1 of resource 3, so the recipe
        // takes 1 and gives 1.
        Assert.Equal((1, 5), (local.serverInventory.GetResourceAmount(3), local.serverInventory.GetResourceAmount(1)));
        Press(RewiredConsts.Action.Inventory);
        Session.End();
    }

    [Fact]
    public void TheRightStickChangesTabOnAPushThenRepeatsAfterTheLongWaitAndEachShortWait()
    {
        Session.Start();
        Press(RewiredConsts.Action.Inventory);
        RecipePageUI page = ((InventoryAndCraftingUI)MenuSystem.menus[MenuType.Inventory]).recipePage;
        Rewired.Player player = Rewired.ReInput.players.GetPlayer(0);
        var seen = new List<int>();
        player.SetButton("Look Horizontal", true);
        // Holding the stick over five 0.25 s frames records the tab index after each one.
        for (int i = 0; i < 5; i++)
        {
            Engine.Frame(0.25f);
            seen.Add(page.filterUI.selectedIndex);
        }
        // Releasing for a frame and pushing again counts as a fresh push, which moves the tab at
        // once.
        player.SetButton("Look Horizontal", false);
        Engine.Frame(0.25f);
        player.SetButton("Look Horizontal", true);
        Engine.Frame(0.25f);
        seen.Add(page.filterUI.selectedIndex);
        player.SetButton("Look Horizontal", false);

        // Trace: the push moves the tab 0 → 1 on the first frame and it stays at 1 on the second.
        // The first repeat (1 → 2) comes on the third frame, 0.5 s after the push, and later
        // repeats come every 0.25 s frame (3, then a wrap to 0). The fresh push moves it to 1
        // again.
        Assert.Equal(new[] { 1, 1, 2, 3, 0, 1 }, seen);
        Press(RewiredConsts.Action.Inventory);
        Session.End();
    }

    [Fact]
    public void TheTechTreeKeyShowsTheGamesUnlocksByCategoryAndAClickOnAnAffordableNodeResearchesIt()
    {
        Session.Start();
        Press(RewiredConsts.Action.TechTree);
        var tree = (TechTreeGrid)MenuSystem.menus[MenuType.TechTree];
        Assert.True(tree.isVisible);
        // Four category buttons are expected; MISC and POWER are the grayed-out ones.
        Assert.Equal(new[] { "MISC", "LOGISTICS", "PRODUCTION", "POWER" }, tree.categoryButtons.ConvertAll(b => b.categoryNames[0].text));
        Assert.Equal(new[] { true, false, false, true }, tree.categoryButtons.ConvertAll(b => b.grayedOut));
        // The tree holds two nodes, and the second starts blocked by another tech.
        Assert.Equal(new[] { TechTreeNode.TechState.NotResearched, TechTreeNode.TechState.NotResearchedWithTechTreeBlockers }, Array.ConvertAll(tree.allNodes, n => n.currentState));
        // Container 2 holds a single dependency line whose target and required tech are the same
        // node, and its canvas starts hidden.
        TechTreeDependencyLine line = Assert.Single(tree.containers[2].allDepLines);
        Assert.Same(line._targetTech, line._requiredTech);
        Assert.False(line.myCanvas.gameObject.activeSelf);

        // Gives 12 research cores before the node clicks.
        CommandTerminal.Terminal.Shell.RunCommand("givecores 12");
        tree.allNodes[0].OnPointerClick(null);
        tree.allNodes[1].OnPointerClick(null);
        // Researching node 0 lifts node 1's blocker, yet clicking node 1 here does not research
        // it.
        Assert.Equal(new[] { TechTreeNode.TechState.Researched, TechTreeNode.TechState.NotResearched }, Array.ConvertAll(tree.allNodes, n => n.currentState));
        // 12 cores minus node 0's price leaves 7, so node 0 cost 5 of resource 5.
        Assert.Equal(7, Player.instance.networkedPlayer.serverInventory.GetResourceAmount(5));
        Assert.Equal(Unlock.GetCategoryColor(Unlock.TechCategory.Logistics), tree.allNodes[0].background.color);
        // An unresearched node is drawn grey, while a researched one takes its category colour.
        Assert.Equal(Color.grey, tree.allNodes[1].background.color);

        // A click on an available category switches the shown category and marks that button
        // selected.
        tree.categoryButtons[2].OnPointerClick(null);
        Assert.Equal(Unlock.TechCategory.Production, tree.shownCategory);
        Assert.True(tree.categoryButtons[2].selectedCategory);
        // Category 0 is grayed out, so clicking it leaves Production shown.
        tree.categoryButtons[0].OnPointerClick(null);
        Assert.Equal(Unlock.TechCategory.Production, tree.shownCategory);

        // Clicking the line's target node highlights at least one of the line's segments.
        line._targetTech.OnPointerClick(null);
        Assert.Contains(line._lineSegments, segment => segment.color.Equals(ColorLib.COLOR_OPENLORE_HIGHLIGHTED));
        // Clicking any other node puts every segment back to the category colour of the line's
        // required tech.
        Array.Find(tree.allNodes, node => node != line._targetTech).OnPointerClick(null);
        Assert.All(line._lineSegments, segment => Assert.Equal(Unlock.GetCategoryColor(line._requiredTech.outputRecipe.unlock.category), segment.color));
        Press(RewiredConsts.Action.TechTree);
        Session.End();
    }

    [Fact]
    public void TheVariantMenusButtonsTurnAroundTheCircleAndShowTheirHoverAndSelection()
    {
        Session.Start();
#pragma warning disable CS0612
        RadialMenuButtonUI button = Object.FindObjectOfType<RadialVariantMenuUI>().radialButtons[0];
#pragma warning restore CS0612
        // Trace over 8 slots of 360 / 8 = 45° each: slot 0 puts the icon pivot at -135°, and slot
        // 3 at -135 + 3 × 45 = 0°.
        button.SetPositionInCircle(0, 8);
        Assert.Equal(0f, Mathf.DeltaAngle(button.iconPivot.localEulerAngles.z, -135f), 3);
        button.SetPositionInCircle(3, 8);
        Assert.Equal(0f, Mathf.DeltaAngle(button.iconPivot.localEulerAngles.z, 0f), 3);
        // The divider sits at 360 / 8 - 22.5 = 22.5°.
        Assert.Equal(0f, Mathf.DeltaAngle(button.div.localEulerAngles.z, 360f / 8 - 22.5f), 3);

        button.Highlight();
        Assert.Equal(1f, button.hoveringGroup.alpha);
        // UnHighlight clears the highlight flag and hides the hover group.
        button.UnHighlight();
        Assert.False(button.isHighlighted);
        Assert.Equal(0f, button.hoveringGroup.alpha);
        // Select also turns the highlight on and shows the selected group.
        button.Select();
        Assert.True(button.isHighlighted);
        Assert.Equal(1f, button.selectedGroup.alpha);
        // Deselect hides only the selected group and leaves the highlight on.
        button.Deselect();
        Assert.True(button.isHighlighted);
        Assert.Equal(0f, button.selectedGroup.alpha);
        Session.End();
    }

    [Fact]
    public void ToolbarSlotsShowThePlayersToolbarInBothRowsWithTheInventorysCounts()
    {
        NetworkedPlayer local = Session.Start();
        Press(RewiredConsts.Action.Inventory);
        // 40 of resource 3 and 5 of resource 2 go straight into the server inventory.
        local.serverInventory.TryAddResourceOrQuantity(3, 40, out _);
        local.serverInventory.TryAddResourceOrQuantity(2, 5, out _);
        // This is the player's own list, so the values added below change the player's toolbar
        // settings until they are cleared at the end of the test.
        List<int> resIds = local.toolbarSettings.slotResIds;
        // Eleven entries are added, and -1 marks an empty slot. The first ten fill the primary
        // row, and the eleventh (resource 2) lands in secondary slot 0.
        resIds.AddRange(new[] { 3, -1, 1, -1, -1, -1, -1, -1, -1, -1, 2 });
        ToolbarUI.instance.SetFromPlayer();

        var primary = (List<ToolbarSlotUI>)Field(ToolbarUI.instance, "toolbarSlots");
        var secondary = (List<ToolbarSlotUI>)Field(ToolbarUI.instance, "secondarySlots");
        // An empty slot has no setResource and is mapped to -1 here, so the expected ids match the
        // list above.
        Assert.Equal(new[] { 3, -1, 1 }, primary.GetRange(0, 3).ConvertAll(s => s.setResource?.UniqueId ?? -1));
        // The slot for resource 3 shows the 40 held; the empty slot and the slot for resource 1
        // both show 0.
        Assert.Equal(new[] { "40", "0", "0" }, primary.GetRange(0, 3).ConvertAll(s => ((TextMeshProUGUI)Field(s, "resourceQuantity")).text));
        Assert.Equal(10, secondary.Count);
        Assert.Equal(2, secondary[0].setResource.UniqueId);
        Assert.Equal("5", ((TextMeshProUGUI)Field(secondary[0], "resourceQuantity")).text);
        // Clears the toolbar list that was filled above.
        resIds.Clear();
        Press(RewiredConsts.Action.Inventory);
        Session.End();
    }

    /// <summary>
    /// Calls the slot's click handler directly with a made-up pointer event that carries only the
    /// button, then runs a frame so the UI updates.
    /// </summary>
    static void Click(InventoryResourceSlotUI slot, UnityEngine.EventSystems.PointerEventData.InputButton button)
    {
        slot.OnPointerClick(new UnityEngine.EventSystems.PointerEventData { button = button });
        Engine.Frame(0.02f);
    }

    [Fact]
    public void ClicksOnTheOpenInventorysSlotsPickUpHalfOrAllAndDropAllOrOneOfTheHeldStackThatTheMouseCanvasShows()
    {
        NetworkedPlayer local = Session.Start();
        Press(RewiredConsts.Action.Inventory);
        // Puts 10 Iron Ore into the inventory; the mouse stack below reports it as resource id 1.
        PlayerToolTests.Give("add Iron_Ore 10");
        InventoryResourceSlotUI held = Object.FindObjectOfType<MouseUICanvas>().mouseStack;
        List<InventoryResourceSlotUI> slots = InventoryUI.instance.slots;
        var left = UnityEngine.EventSystems.PointerEventData.InputButton.Left;
        var right = UnityEngine.EventSystems.PointerEventData.InputButton.Right;
        // A right click on a full slot picks up half: 10 becomes 5 held and 5 left.
        Click(slots[0], right);
        Assert.Equal((1, "5"), (held.resId, held.quantityText.text));
        Assert.Equal("5", slots[0].quantityText.text);
        // A left click while holding drops the whole held stack back, so the slot returns to 10
        // and the mouse stack hides.
        Click(slots[0], left);
        Assert.False(held.gameObject.activeSelf);
        Assert.Equal("10", slots[0].quantityText.text);

        // A left click on a filled slot with nothing held picks up the whole stack and empties the
        // slot.
        Click(slots[0], left);
        Assert.Equal("10", held.quantityText.text);
        Assert.False(slots[0].filled);
        // A right click while holding drops a single item, so 10 held becomes 9.
        Click(slots[1], right);
        Assert.Equal("9", held.quantityText.text);
        Assert.Equal((1, 1), (slots[0].resId, slots[0].quantity));
        // The dropped item shows up in the player's networked inventory at index 1.
        Assert.Equal(1, local.networkedInventory[1].quantity);
        // The player meter's UI is parented under the player's UI root.
        Assert.Same(Player.instance.uiParent, Player.instance.GetComponent<PlayerMeter>().ui.transform.parent);
        Press(RewiredConsts.Action.Inventory);
        Session.End();
    }

    [Fact]
    public void TheTakeResourcesMaskCoversThePilesOverTheLimitUnlessTheShownTooltipIsWithinTheHoveredPiles()
    {
        Session.Start();
        Press(RewiredConsts.Action.Inventory);
        TakeResourcesUI take = Object.FindObjectOfType<TakeResourcesUI>();
        // All three piles hold 5 of resource 1 and share slot 0's GameObject as their item object.
        for (int i = 0; i < 3; i++)
        {
            take.resourceSlots[i].Set(1, 5);
            take.resourceSlots[i].itemObj = take.resourceSlots[0].gameObject;
        }
        var hover = take.resourceSlots[0].GetComponent<MouseInteraction>();
        Engine.Frame(0.02f);
        // When not over the weight limit, the mask stays clear even before any hover.
        Assert.Equal(0f, take.mask.alpha);

        // overWeightLimit is static, so it is reset further down, before the session ends.
        InventoryUI.overWeightLimit = true;
        hover.OnPointerEnter(null);
        Engine.Frame(0.02f);
        Assert.Equal(1f, take.mask.alpha);

        // Waits 0.6 s so the hover tooltip is shown before its x position is set.
        Session.Run(0.6f);
        // With the tooltip at x 3.5 the test counts it as within the hovered piles, so the mask
        // clears; at x 6 it covers the piles again.
        hover._toolTipLastX = 3.5f;
        Engine.Frame(0.02f);
        Assert.Equal(0f, take.mask.alpha);
        hover._toolTipLastX = 6f;
        Engine.Frame(0.02f);
        Assert.Equal(1f, take.mask.alpha);

        InventoryUI.overWeightLimit = false;
        hover.OnPointerExit(null);
        Press(RewiredConsts.Action.Inventory);
        Session.End();
    }

    [Fact]
    public void ThePauseMenusQuitGoesToTheMainMenuAndANewGameBringsTheHudBack()
    {
        Session.Start();
        // Names the save so the test can find it in the cloud saves after quitting and delete it
        // at the end.
        Player.instance.data.saveState.name = "Paused World";
        Press(RewiredConsts.Action.PauseMenu);
        UIMenu pause = MenuSystem.menus[MenuType.Pause];
        Assert.True(pause.isVisible);
        // An open pause menu takes the game out of the player context.
        Assert.False(MenuSystem.isPlayerContext);

        // Finds the button by its GameObject name; Array.Find gives null if no button has that
        // name.
        Array.Find(pause.GetComponentsInChildren<Button>(), b => b.name == "Quit to Main Menu").onClick.Invoke();
        // 0.4 s lets the scene switch finish before the scenes and the server state are checked.
        Session.Run(0.4f);
        Assert.True(SceneManager.GetSceneByName(FlowManager.MAIN_MENU_SCENE_NAME).isLoaded);
        Assert.False(SceneManager.GetSceneByName(FlowManager.GAME_SCENE_NAME).isLoaded);
        Assert.False(NetworkServer.active);
        // Quitting to the main menu writes the world to the cloud saves under its name.
        Assert.Contains("Paused World", Platform.cloudSaves.ListCloudSaves());

        Session.Start();
        // The new session builds a new pause menu instead of reusing the one from the first
        // session.
        Assert.NotSame(pause, MenuSystem.menus[MenuType.Pause]);
        Assert.True(MenuSystem.isPlayerContext);
        Press(RewiredConsts.Action.PauseMenu);
        // Resume hides the pause menu and gives control back to the player context.
        Array.Find(MenuSystem.menus[MenuType.Pause].GetComponentsInChildren<Button>(), b => b.name == "Resume").onClick.Invoke();
        Assert.False(MenuSystem.menus[MenuType.Pause].isVisible);
        Assert.True(MenuSystem.isPlayerContext);
        Platform.cloudSaves.DeleteCloudSave("Paused World");
        Session.End();
    }
}
