using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HudTests
{
    static QuestData NewQuest(string description, int required)
    {
        var quest = new QuestData();
        quest.description = description;
        quest.requiredAmount = required;
        return quest;
    }

    [Fact]
    public void AStartedQuestShowsItsTextAndProgressBarAndTheBarTurnsCompleteWhenFinished()
    {
        var task = new GameObject("Task").AddComponent<QuestTaskUI>();
        task.gameObject.SetActive(false);
        task.fillColor = Color.white;
        task.completeFillColor = Color.green;
        var quest = NewQuest("Build 4 drills", 4);

        task.SetQuest(quest);
        Engine.Frame(0.1f);
        Assert.True(task.gameObject.activeSelf);
        Assert.Equal("Build 4 drills", task.textField.text);
        Assert.True(task.progressBarGroup.activeSelf);

        quest.SetProgress(1);
        Engine.Frame(0.1f);
        Assert.Equal(0.25f, task.progressFill.fillAmount);
        Assert.Equal(Color.white, task.progressFill.color);

        quest.SetProgress(4);
        Engine.Frame(0.1f);
        Assert.Equal(1f, task.progressFill.fillAmount);
        Assert.Equal(Color.green, task.progressFill.color);
        Object.DestroyImmediate(task.gameObject);
    }

    [Fact]
    public void TheTrackerShowsAStartedQuestInAFreeRowWithItsProgressAndHidesTheRowWhenFinished()
    {
        Player oldPlayer = Player._instance;
        var body = new GameObject("Player");
        body.AddComponent<Player>();
        var quests = body.AddComponent<PlayerQuestSystem>();
        var root = new GameObject("Tracker");
        root.SetActive(false);
        var tracker = root.AddComponent<QuestUI>();
        for (int i = 0; i < 2; i++)
        {
            tracker.tasks.Add(new GameObject("Task" + i).AddComponent<QuestTaskUI>());
            tracker.tasks[i].transform.SetParent(root.transform);
            tracker.tasks[i].gameObject.SetActive(false);
        }
        root.SetActive(true);
        var quest = NewQuest("Mine Iron Ore", 10);
        quest.UniqueId = 950;
        try
        {
            Engine.Frame(0.5f);
            quests.StartQuest(quest);
            Engine.Frame(0.1f);
            Engine.Frame(0.1f);
            Assert.Same(quest, tracker.tasks[0].curQuest);
            Assert.Equal("Mine Iron Ore", tracker.tasks[0].textField.text);
            Assert.False(tracker.tasks[1].gameObject.activeSelf);

            quests.AddProgress(quest, 4);
            Engine.Frame(0.1f);
            Assert.Equal(0.4f, tracker.tasks[0].progressFill.fillAmount);

            quests.AddProgress(quest, 6);
            Engine.Frame(0.1f);
            Assert.Empty(tracker.curQuests);
            Assert.All(tracker.tasks, t => Assert.False(t.gameObject.activeSelf));
        }
        finally
        {
            Object.DestroyImmediate(root);
            Object.DestroyImmediate(body);
            Player._instance = oldPlayer;
        }
    }

    [Fact]
    public void AFinishedRowWhoseQuestTheTrackerClearedNoLongerReadsIt()
    {
        var task = new GameObject("Task").AddComponent<QuestTaskUI>();
        task.SetQuest(NewQuest("Scan a plant", 1));
        Engine.Frame(0.1f);
        task.progressFill.fillAmount = 0.5f;

        task.curQuest = null;
        task.LateUpdate();

        Assert.Equal(0.5f, task.progressFill.fillAmount);
        Object.DestroyImmediate(task.gameObject);
    }

    [Fact]
    public void RadialButtonsTurnTheirIconPivotAroundTheCircleAndPlaceTheDividerInTheMatchingArc()
    {
        var button = new GameObject("Radial").AddComponent<RadialMenuButtonUI>();
        button.arcSpacing = 45f;

        button.SetPositionInCircle(0, 8);
        Assert.Equal(0f, Mathf.DeltaAngle(button.iconPivot.localEulerAngles.z, -135f), 3);

        button.SetPositionInCircle(3, 8);
        Assert.Equal(0f, Mathf.DeltaAngle(button.iconPivot.localEulerAngles.z, 0f), 3);
        Assert.Equal(0f, Mathf.DeltaAngle(button.div.localEulerAngles.z, 2 * Mathf.PI / 8 - 22.5f), 3);
        Object.DestroyImmediate(button.gameObject);
    }

    [Fact]
    public void HighlightShowsTheHoverRingWhileSelectMarksHighlightedAndDeselectKeepsIt()
    {
        var button = new GameObject("Radial").AddComponent<RadialMenuButtonUI>();

        button.Highlight();
        Assert.True(button.isHighlighted);
        Assert.Equal(1f, button.hoveringGroup.alpha);
        button.UnHighlight();
        Assert.False(button.isHighlighted);
        Assert.Equal(0f, button.hoveringGroup.alpha);

        button.Select();
        Assert.True(button.isHighlighted);
        Assert.Equal(1f, button.selectedGroup.alpha);
        Assert.Equal(0f, button.hoveringGroup.alpha);
        button.Deselect();
        Assert.True(button.isHighlighted);
        Assert.Equal(0f, button.selectedGroup.alpha);
        Object.DestroyImmediate(button.gameObject);
    }

    static NameInputField NewNameField(int limit)
    {
        var go = new GameObject("Name");
        go.SetActive(false);
        var field = go.AddComponent<NameInputField>();
        field.characterLimit = limit;
        go.SetActive(true);
        return field;
    }

    [Fact]
    public void TheNameFieldStripsControlCharactersCapsAtTheLimitAndFallsBackToPlayerWhenLeftBlank()
    {
        var field = NewNameField(12);
        string finished = null;
        field.OnFinishedEditing += name => finished = name;
        Engine.Frame(0.1f);
        Assert.Equal("0 / 12", field.characterLimitText.text);

        field.inputField.text = "Ri\tp\nley\u0007";
        Assert.Equal("Ripley", field.Name);

        field.inputField.text = "ABCDEFGHIJKLMNOP";
        Assert.Equal("ABCDEFGHIJKL", field.Name);
        Assert.Equal("12 / 12", field.characterLimitText.text);

        field.Focus();
        Engine.Frame(0.1f);
        field.inputField.text = "  Dallas  ";
        field.OnUnfocus();
        Engine.Frame(0.1f);
        Assert.Equal("Dallas", finished);

        field.Focus();
        Engine.Frame(0.1f);
        field.inputField.text = "   ";
        field.OnUnfocus();
        Engine.Frame(0.1f);
        Assert.Equal("Player", finished);
        Assert.Null(NameInputField.FocusedInputField);
        Object.DestroyImmediate(field.gameObject);
    }

    [Fact]
    public void TheLimitColourIsPlainBelowWarnsAtAndBlocksPastTheLimit()
    {
        var field = NewNameField(3);

        Assert.Equal('a', field.ValidateInputCallback("ab", 2, 'a'));
        Assert.Equal(ColorLib.TextColor, field.characterLimitText.color);
        Assert.Equal('a', field.ValidateInputCallback("abc", 3, 'a'));
        Assert.Equal(ColorLib.YellowStatusWarning, field.characterLimitText.color);
        Assert.Equal('\0', field.ValidateInputCallback("abcd", 4, 'a'));
        Assert.Equal(ColorLib.RedStatus, field.characterLimitText.color);
        Object.DestroyImmediate(field.gameObject);
    }

    [Fact]
    public void TheTakeResourcesMaskCoversTheGridOverTheLimitUnlessThePointerIsWithinTheHoveredPiles()
    {
        var inventory = new GameObject("Inventory").AddComponent<InventoryUI>();
        var oldInstance = InventoryUI.instance;
        InventoryUI.instance = inventory;
        inventory.mainMenuActive = true;
        var item = new GameObject("Ore");
        var slots = new List<InventoryResourceSlotUI>();
        for (int i = 0; i < 3; i++)
        {
            var slot = new GameObject("Slot" + i).AddComponent<InventoryResourceSlotUI>();
            slot.resId = 1;
            slot.quantity = 5;
            slot.itemObj = item;
            slots.Add(slot);
        }
        var ui = new GameObject("Take").AddComponent<TakeResourcesUI>();
        ui.resourceSlots = slots;
        var hover = new GameObject("Hover").AddComponent<MouseInteraction>();
        hover.actionType = ItemTooltipUI.MouseActionType.TakeFromPile;
        hover.item = slots[0];
        try
        {
            InventoryUI.overWeightLimit = false;
            ui.LateUpdate();
            Assert.Equal(0f, ui.mask.alpha);

            InventoryUI.overWeightLimit = true;
            ItemTooltipUI.currentMouseInteraction = hover;
            ItemTooltipUI.currentTooltipActive = false;
            ui.LateUpdate();
            Assert.Equal(1f, ui.mask.alpha);

            ItemTooltipUI.currentTooltipActive = true;
            hover.item = item.AddComponent<InventoryResourceSlotUI>();
            hover._toolTipLastX = 3.5f;
            ui.LateUpdate();
            Assert.Equal(0f, ui.mask.alpha);

            hover._toolTipLastX = 6f;
            ui.LateUpdate();
            Assert.Equal(1f, ui.mask.alpha);
        }
        finally
        {
            InventoryUI.overWeightLimit = false;
            InventoryUI.instance = oldInstance;
            ItemTooltipUI.currentMouseInteraction = null;
            ItemTooltipUI.currentTooltipActive = false;
            Object.DestroyImmediate(ui.gameObject);
            Object.DestroyImmediate(inventory.gameObject);
            Object.DestroyImmediate(hover.gameObject);
            Object.DestroyImmediate(item);
            slots.ForEach(s => Object.DestroyImmediate(s.gameObject));
        }
    }

    static object Field(object target, string name, object value = null)
    {
        FieldInfo field = target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
        if (value != null)
            field.SetValue(target, value);
        return field.GetValue(target);
    }

    [Fact]
    public void ToolbarSlotsShowThePlayersToolsInBothRowsWithTheShownInventorysCount()
    {
        Player oldPlayer = Player._instance;
        InventoryUI oldInventory = InventoryUI.instance;
        ToolbarUI oldToolbar = ToolbarUI.instance;
        var body = new GameObject("Player");
        Player player = body.AddComponent<Player>();
        player.networkedPlayer = body.AddComponent<NetworkedPlayer>();
        List<int> resIds = player.networkedPlayer.toolbarSettings.slotResIds;
        resIds.AddRange(new[] { 3, -1, 1, -1, -1, -1, -1, -1, -1, -1, 2 });
        InventoryUI.instance = new GameObject("Inventory").AddComponent<InventoryUI>();
        InventoryUI.instance.shownInventory = new InventoryWrapper(new List<NetworkInventorySlot> { new NetworkInventorySlot(3, 40), new NetworkInventorySlot(2, 5) });
        var prefabs = new GameObject("Prefabs").transform;
        prefabs.gameObject.SetActive(false);
        var root = new GameObject("Toolbar");
        root.SetActive(false);
        var toolbar = root.AddComponent<ToolbarUI>();
        Field(toolbar, "toolbarSlotPrefab", Prefab<ToolbarSlotUI>(prefabs, "Slot"));
        root.SetActive(true);
        try
        {
            Engine.Frame(0.1f);
            var primary = (List<ToolbarSlotUI>)Field(toolbar, "toolbarSlots");
            var secondary = (List<ToolbarSlotUI>)Field(toolbar, "secondarySlots");
            Assert.Equal(new[] { 3, -1, 1 }, primary.GetRange(0, 3).ConvertAll(s => s.setResource?.UniqueId ?? -1));
            Assert.Equal(new[] { "40", "0", "0" }, primary.GetRange(0, 3).ConvertAll(s => ((TMPro.TextMeshProUGUI)Field(s, "resourceQuantity")).text));
            Assert.Equal(10, secondary.Count);
            Assert.Equal(2, secondary[0].setResource.UniqueId);
            Assert.Equal("5", ((TMPro.TextMeshProUGUI)Field(secondary[0], "resourceQuantity")).text);
        }
        finally
        {
            Object.DestroyImmediate(root);
            Object.DestroyImmediate(prefabs.gameObject);
            Object.DestroyImmediate(InventoryUI.instance.gameObject);
            Object.DestroyImmediate(body);
            Player._instance = oldPlayer;
            InventoryUI.instance = oldInventory;
            ToolbarUI.instance = oldToolbar;
        }
    }

    static T Prefab<T>(Transform prefabs, string name) where T : Component
    {
        var go = new GameObject(name);
        go.AddComponent<RectTransform>().SetParent(prefabs);
        return go.AddComponent<T>();
    }

    static Unlock NewUnlock(int id, string name, Unlock.TechCategory category, params int[] prerequisites)
    {
        return new Unlock { UniqueId = id, unlockName = name, category = category, showInTechTree = true, prerequisiteIDs = new List<int>(prerequisites) };
    }

    [Fact]
    public void TheTechTreeLabelsItsCategoriesDrawsLinesToTheFirstPrerequisiteAndColoursNodesByState()
    {
        var unlocks = GameData.instance.unlocks.AllContainedSOs;
        GameData.instance.unlocks.AllContainedSOs = new List<Unlock>
        {
            NewUnlock(901, "Generator", Unlock.TechCategory.Power),
            NewUnlock(902, "Battery", Unlock.TechCategory.Power, 901),
            NewUnlock(903, "Turbine", Unlock.TechCategory.Power, 902, 901),
            new Unlock { UniqueId = 904, unlockName = "Hidden", category = Unlock.TechCategory.Misc }
        };
        var progression = new GameObject("Progression").AddComponent<ProgressionManager>();
        progression.Data.TechTree.UnlockTech(GameData.instance.unlocks.AllContainedSOs[0]);
        var prefabs = new GameObject("Prefabs").transform;
        prefabs.gameObject.SetActive(false);
        var line = Prefab<TechTreeDependencyLine>(prefabs, "Line");
        line.lineSegmentPrefab = Prefab<Image>(prefabs, "Segment");
        var container = Prefab<TechTreeCategoryContainer>(prefabs, "Container");
        container.dependencyLinePrefab = line;
        var node = Prefab<TechTreeNode>(prefabs, "Node");
        node.recipe = node.gameObject.AddComponent<RecipeSlotUI>();
        var button = Prefab<TechTreeCategoryButton>(prefabs, "Button");
        button.categoryNames = new[] { new GameObject("Label").AddComponent<TMPro.TextMeshProUGUI>() };
        button.categoryNames[0].transform.SetParent(button.transform);
        var grid = new GameObject("Tech Tree").AddComponent<TechTreeGrid>();
        grid.containerPrefab = container;
        grid.nodePrefab = node;
        grid.categoryButtonPrefab = button;
        grid.shownCategory = Unlock.TechCategory.Power;
        try
        {
            Engine.Frame(0.1f);

            Assert.Equal(new[] { "MISC", "LOGISTICS", "PRODUCTION", "POWER" }, grid.categoryButtons.ConvertAll(b => b.categoryNames[0].text));
            Assert.True(grid.categoryButtons[0].grayedOut);
            Assert.False(grid.categoryButtons[3].grayedOut);
            Assert.True(grid.categoryButtons[3].selectedCategory);
            Assert.Equal(3, grid.allNodes.Length);
            Assert.Equal(new[] { 1, 2, 3 }, System.Array.ConvertAll(grid.allNodes, n => n.depth));
            Assert.All(grid.allNodes, n => Assert.Same(n.nodeUnlock, n.outputRecipe.unlock));

            var lines = grid.containers[3].allDepLines;
            Assert.Equal(3, lines.Count);
            Assert.Same(lines[0]._targetTech, lines[0]._requiredTech);
            Assert.False(lines[0].myCanvas.gameObject.activeSelf);
            Assert.Same(grid.allNodes[0], lines[1]._requiredTech);
            Assert.Same(grid.allNodes[0], lines[2]._requiredTech);
            Assert.True(lines[1].myCanvas.gameObject.activeSelf);
            Assert.NotEmpty(lines[1]._lineSegments);
            Assert.All(lines[1]._lineSegments, s => Assert.Equal(Unlock.GetCategoryColor(Unlock.TechCategory.Power), s.color));
            lines[1].RefreshState(grid.allNodes[1].nodeUnlock);
            Assert.Equal(ColorLib.COLOR_OPENLORE_HIGHLIGHTED, lines[1]._lineSegments[0].color);
            Assert.Equal(Unlock.GetCategoryColor(Unlock.TechCategory.Power), lines[1]._lineSegments[1].color);

            Assert.Equal(TechTreeNode.TechState.Researched, grid.allNodes[0].currentState);
            Assert.Equal(Unlock.GetCategoryColor(Unlock.TechCategory.Power), grid.allNodes[0].background.color);
            Assert.Equal(TechTreeNode.TechState.NotResearched, grid.allNodes[1].currentState);
            Assert.Equal(Color.grey, grid.allNodes[1].background.color);
            Assert.Equal(TechTreeNode.TechState.NotResearchedWithTechTreeBlockers, grid.allNodes[2].currentState);
            Assert.Equal(Color.black, grid.allNodes[2].background.color);

            grid.categoryButtons[0].OnPointerClick(null);
            Assert.Equal(Unlock.TechCategory.Power, grid.shownCategory);
            grid.categoryButtons[1].OnPointerClick(null);
            Assert.Equal(Unlock.TechCategory.Power, grid.shownCategory);
        }
        finally
        {
            GameData.instance.unlocks.AllContainedSOs = unlocks;
            Object.DestroyImmediate(grid.gameObject);
            Object.DestroyImmediate(progression.gameObject);
            Object.DestroyImmediate(prefabs.gameObject);
        }
    }
    static RecipePageUI NewRecipePage(params string[] tags)
    {
        var root = new GameObject("Recipe Page");
        root.SetActive(false);
        var page = root.AddComponent<RecipePageUI>();
        foreach (string tag in tags)
        {
            var tab = new GameObject(tag).AddComponent<MouseInteraction>();
            tab.transform.SetParent(root.transform);
            CanvasGroup Mask(string name)
            {
                var group = new GameObject(name).AddComponent<CanvasGroup>();
                group.transform.SetParent(tab.transform);
                return group;
            }
            page.filterUI.filterUnits.Add(new TabFilterUI.FilterUnit { _tag = tag, filterType = new SchematicsHeader { filterName = tag }, selectedMask = Mask("Selected"), leftUnselectedMask = Mask("Left"), rightUnselectedMask = Mask("Right"), _highlight = Mask("Highlight"), _mainXfm = tab.transform, _mouseInteraction = tab });
        }
        page.combinedMenuUI = root.AddComponent<InventoryAndCraftingUI>();
        root.SetActive(true);
        page.Open();
        return page;
    }

    [Fact]
    public void TheRecipePageLaysRecipesInRowsOfEightSwitchesTabsAndCancelRemovesOneFromTheQueue()
    {
        var byCategory = Crafting.CraftingManager.allRecipesByCategory;
        var queue = Crafting.CraftingManager.craftingQueue;
        var oldKnowledge = KnowledgeDataHolder.instance;
        var knowledge = new GameObject("Knowledge").AddComponent<KnowledgeDataHolder>();
        var prefabs = new GameObject("Prefabs").transform;
        prefabs.gameObject.SetActive(false);
        var target = new GameObject("Drill");
        RecipePageUI page = NewRecipePage("Tools", "Power");
        try
        {
            var group = new SchematicsSubHeader();
            knowledge.schematicsHeaderTextOverrides[group] = "Basics";
            knowledge.schematicsHeaderColorOverrides[group] = Color.white;
            var tools = new List<SchematicsRecipeData>();
            for (int i = 0; i < 10; i++)
                tools.Add(new SchematicsRecipeData { resultId = 1 + i % 5, targetObject = target });
            Crafting.CraftingManager.allRecipesByCategory = new Dictionary<SchematicsHeader, Dictionary<SchematicsSubHeader, List<SchematicsRecipeData>>>
            {
                [page.filterUI.filterUnits[0].filterType] = new Dictionary<SchematicsSubHeader, List<SchematicsRecipeData>> { [group] = tools },
                [page.filterUI.filterUnits[1].filterType] = new Dictionary<SchematicsSubHeader, List<SchematicsRecipeData>> { [group] = new List<SchematicsRecipeData> { new SchematicsRecipeData { resultId = 3, targetObject = target } } }
            };
            Crafting.CraftingManager.craftingQueue = new Crafting.CraftingManager.CraftingQueueInfo();
            var slot = Prefab<RecipeSlotUI>(prefabs, "Slot");
            slot.craftTooltip = slot.gameObject.AddComponent<MouseInteraction>();
            slot.renderer.AddComponent<KnowledgeUIRenderer>();
            page.recipeSlotPrefab = slot;
            page.recipeGroupPrefab = Prefab<RecipeGroupUI>(prefabs, "Group");
            page._needRebuildList = true;

            Engine.Frame(0.1f);
            Assert.Equal(10, page._slotsPool.Count);
            Assert.Equal(new Vector2Int(7, 0), page._slotsPool[7].gridCoords);
            Assert.Equal(new Vector2Int(0, 1), page._slotsPool[8].gridCoords);
            Assert.Equal(2, page._numSlotRows);
            Assert.Equal(6, page._numEmptyBackdropsUsed);
            Assert.Equal("Basics", page._headerRowsPool[0].thisText.text);

            page.filterUI.filterUnits[1].mouseInteraction.OnPointerClick(null);
            Engine.Frame(0.1f);
            Assert.True(page.filterUI.filterUnits[1].selectedMask.gameObject.activeSelf);
            Assert.True(page.filterUI.filterUnits[0].leftUnselectedMask.gameObject.activeSelf);
            Assert.Single(page._slotsPool);
            Assert.Equal("Iron Ingot", page._slotsPool[0].nameText.text);

            ResourceInfo ingot = ResourceInfo.GetInfo(3);
            Crafting.CraftingManager.AddToCraftQueue(ingot, 2);
            Crafting.CraftingManager.AddToCraftQueue(ResourceInfo.GetInfo(1), 1);
            page.ClickCancelCrafting();
            Assert.Equal(new[] { 3, 1 }, Crafting.CraftingManager.craftingQueue.currentQueue.ConvertAll(r => r.UniqueId));
        }
        finally
        {
            Crafting.CraftingManager.allRecipesByCategory = byCategory;
            Crafting.CraftingManager.craftingQueue = queue;
            KnowledgeDataHolder.instance = oldKnowledge;
            MemoryPools.freeByPrefab.Clear();
            MemoryPools.prefabByInstance.Clear();
            Object.DestroyImmediate(page.gameObject);
            Object.DestroyImmediate(knowledge.gameObject);
            Object.DestroyImmediate(prefabs.gameObject);
            Object.DestroyImmediate(target);
        }
    }

    [Fact]
    public void TheRightStickChangesTabOnAPushThenRepeatsAfterTheLongWaitAndEachShortWait()
    {
        var oldInput = ExtInputManager.instance;
        var input = new GameObject("Input").AddComponent<ExtInputManager>();
        RecipePageUI page = NewRecipePage("Tools", "Logistics", "Power");
        page.hasFocus = true;
        page.joystickThreshold = 0.5f;
        page.joystickLongWait = 0.4f;
        page.joystickShortWait = 0.2f;
        Rewired.Player player = Rewired.ReInput.players.GetPlayer(0);
        var seen = new List<int>();
        try
        {
            player.SetButton("Look Horizontal", true);
            for (int i = 0; i < 5; i++)
            {
                Engine.Frame(0.25f);
                seen.Add(page.filterUI.selectedIndex);
            }
            player.SetButton("Look Horizontal", false);
            Engine.Frame(0.25f);
            player.SetButton("Look Horizontal", true);
            Engine.Frame(0.25f);
            seen.Add(page.filterUI.selectedIndex);

            Assert.Equal(new[] { 1, 1, 2, 0, 1, 2 }, seen);
        }
        finally
        {
            player.SetButton("Look Horizontal", false);
            ExtInputManager.instance = oldInput;
            Object.DestroyImmediate(input.gameObject);
            Object.DestroyImmediate(page.gameObject);
        }
    }
}
