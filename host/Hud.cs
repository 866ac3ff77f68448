/*
 * Builds the in-game HUD hierarchy in code. BuildHud creates a root canvas with a Prefabs
 * container and attaches each HUD component to a named child through Ui, then wires its fields to
 * further children. InventoryMenu, RecipePage and TechTree fill in the larger menus. Menus the
 * game opens by type are stored in MenuSystem.menus under their MenuType, and templates are
 * parented under Prefabs rather than under the live UI. PlayerHud is separate and builds
 * per-player quest and meter widgets under a player's uiParent. GameData.instance must be loaded
 * before BuildHud runs, since the recipe page reads its headers and recipes.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        static void BuildHud()
        {
            // With a null parent, Rect leaves the new object at the scene root, so the HUD is a
            // top-level canvas.
            var hud = Rect(null, "HUD");
            hud.gameObject.AddComponent<Canvas>();
            Transform prefabs = Child(hud, "Prefabs");
            Ui<ExtInputManager>(hud, "Input");
            Ui<ItemTooltipUI>(hud, "Tooltip");
            Ui<InteractPromptUI>(hud, "Interact Prompt");

            var toolbar = Ui<ToolbarUI>(hud, "Toolbar");
            // The slot template is handed to Serialized by field name instead of being assigned
            // directly, so the string names the toolbar field that receives it.
            Serialized(toolbar, "toolbarSlotPrefab", Ui<ToolbarSlotUI>(prefabs, "Toolbar Slot"));
            var mouse = Ui<MouseUICanvas>(hud, "Mouse Canvas");
            // The held stack and the toolbar buffer are built as children of the mouse canvas, not
            // of the HUD root.
            mouse.mouseStack = Ui<InventoryResourceSlotUI>(mouse, "Held Stack");
            mouse.toolbarBuffer = Ui<ToolbarSlotUI>(mouse, "Toolbar Buffer");

            InventoryMenu(hud, prefabs);
            TechTree(hud, prefabs);
            var variants = Ui<RadialVariantMenuUI>(hud, "Variant Menu");
            variants.buttonParent = Rect(variants.transform, "Buttons");
            // The radial template is built under Prefabs, while the live buttons below go under
            // buttonParent and are collected in radialButtons.
            variants.radialButtonPrefab = RadialButton(prefabs, "Radial Button");
            variants.radialButtons = new List<RadialMenuButtonUI>();
            // Eight buttons at the arcSpacing of 45 set by RadialButton add up to 360. The buttons
            // are named "Button 0" through "Button 7".
            for (int i = 0; i < 8; i++)
            {
                variants.radialButtons.Add(RadialButton(variants.buttonParent, "Button " + i));
            }

            var notice = Ui<SaveNotification>(hud, "Save Notification");
            // The notice gets a Canvas of its own, disabled at start, plus a CanvasGroup; both are
            // stored on the notice.
            notice.myCanvas = notice.gameObject.AddComponent<Canvas>();
            notice.myCanvas.enabled = false;
            notice.canvasGroup = notice.gameObject.AddComponent<CanvasGroup>();
            // Three frames at frameRate 10 make one pass through the frames take 0.3. The hold
            // time is at least 1 and the fade time 0.5.
            notice.frames = new[] { new Sprite { name = "Saving 0" }, new Sprite { name = "Saving 1" }, new Sprite { name = "Saving 2" } };
            notice.frameRate = 10f;
            notice.minimumHoldTime = 1f;
            notice.fadeTime = 0.5f;

            var disconnect = Ui<DisconnectScreen>(hud, "Disconnect Screen");
            disconnect.gameObject.AddComponent<CanvasGroup>();
            disconnect.TimeoutSeconds = 10f;
            // The disconnect screen gets a 10-second timeout and is built inactive.
            disconnect.gameObject.SetActive(false);

            var pause = Ui<UIMenu>(hud, "Pause Menu");
            pause.gameObject.AddComponent<CanvasGroup>();
            // Registering the menu under MenuType.Pause is what lets the Resume listener reach it
            // through MenuSystem.Close(MenuType.Pause).
            MenuSystem.menus[MenuType.Pause] = pause;
            var buttons = Ui<UIControlGroup>(pause, "Buttons");
            var resume = Button(buttons, "Resume", () => MenuSystem.Close(MenuType.Pause));
            var quit = Button(buttons, "Quit to Main Menu", () => FlowManager.QuitToMainMenu(true));
            // Each button also gets a UIControlGroupChild. The group's direction and its control
            // list (resume, then quit) are set by field name through Serialized.
            resume.gameObject.AddComponent<UIControlGroupChild>();
            quit.gameObject.AddComponent<UIControlGroupChild>();
            Serialized(buttons, "_direction", UIControlGroup.EDirection.Vertical);
            Serialized(buttons, "_controls", new Selectable[] { resume, quit });
        }

        static void PlayerHud(Player player)
        {
            // Four quest task rows are created up front, all inactive, with white fill and green
            // fill on completion. quests.tasks holds them in order 0 to 3.
            var quests = Ui<QuestUI>(player.uiParent, "Quest Tracker");
            quests.tasks = new List<QuestTaskUI>();
            for (int i = 0; i < 4; i++)
            {
                var row = Ui<QuestTaskUI>(quests, "Task " + i);
                row.gameObject.SetActive(false);
                row.fillColor = Color.white;
                row.completeFillColor = Color.green;
                quests.tasks.Add(row);
            }
            // The meter bar is green, with a danger flash threshold of 0.2 and a flash duration of
            // 0.5.
            var meter = Ui<MeterUI>(player.uiParent, "Meter");
            meter.barColor = Color.green;
            meter.dangerFlashThreshold = 0.2f;
            meter.dangerFlashDuration = 0.5f;
            // The player must already carry a PlayerMeter; otherwise GetComponent returns null and
            // this assignment throws.
            player.GetComponent<PlayerMeter>().ui = meter;
        }

        static void InventoryMenu(Component hud, Transform prefabs)
        {
            // The inventory menu is registered under MenuType.Inventory. Its grid object carries
            // InventoryUI, InventoryGridUI and a CanvasGroup together.
            var menu = Ui<InventoryAndCraftingUI>(hud, "Inventory");
            menu.gameObject.AddComponent<CanvasGroup>();
            MenuSystem.menus[MenuType.Inventory] = menu;
            var inventory = Ui<InventoryUI>(menu, "Inventory Grid");
            inventory.gameObject.AddComponent<InventoryGridUI>();
            inventory.gameObject.AddComponent<CanvasGroup>();
            // The grid gets ten slots and the pile panel five, each list numbered by Slots
            // starting at 0.
            inventory.slots = Slots(inventory, 10);
            var take = Ui<TakeResourcesUI>(menu, "Take Resources");
            take.resourceSlots = Slots(take, 5);
            // Every pile slot gets a MouseInteraction in TakeFromPile mode whose item points back
            // at that same slot.
            foreach (InventoryResourceSlotUI pile in take.resourceSlots)
            {
                var hover = pile.gameObject.AddComponent<MouseInteraction>();
                hover.actionType = ItemTooltipUI.MouseActionType.TakeFromPile;
                hover.item = pile;
            }

            // Prompt names each of these objects "<text> Prompt" and sets its label to the text.
            var prompts = Ui<MKBInventoryButtonPrompts>(menu, "Button Prompts");
            prompts.pickUpStackPrompt = Prompt(prompts, "Pick Up Stack");
            prompts.dropStackPrompt = Prompt(prompts, "Drop Stack");
            prompts.pickUpHalfPrompt = Prompt(prompts, "Pick Up Half");
            prompts.dropOnePrompt = Prompt(prompts, "Drop One");
            prompts.transferStackPrompt = Prompt(prompts, "Transfer Stack");
            prompts.transferAllPrompt = Prompt(prompts, "Transfer All");
            prompts.transferHalfStackPrompt = Prompt(prompts, "Transfer Half Stack");
            prompts.takeAllPrompt = Prompt(prompts, "Take All");

            menu.craftingPageParent = Ui<UIMenu>(menu, "Crafting Page");
            // The crafting page's CanvasGroup starts at alpha 0, so the page is built but not
            // visible.
            menu.craftingPageParent.gameObject.AddComponent<CanvasGroup>().alpha = 0f;
            menu.recipePage = RecipePage(menu.craftingPageParent, menu, prefabs);
        }

        static RecipePageUI RecipePage(Component parent, InventoryAndCraftingUI menu, Transform prefabs)
        {
            // Builds the recipe page under parent, links it back to menu and puts its slot and
            // group templates under prefabs.
            var page = Ui<RecipePageUI>(parent, "Recipe Page");
            page.combinedMenuUI = menu;
            page.renderCamera = Ui<Camera>(page, "Render Camera");
            // The render camera is created and then disabled.
            page.renderCamera.enabled = false;
            page.cancelCraftingButton = Ui<CanvasGroup>(page, "Cancel Crafting");
            // Cancel Crafting is a CanvasGroup object with a Button added, whose click calls the
            // page's ClickCancelCrafting.
            page.cancelCraftingButton.gameObject.AddComponent<Button>().onClick.AddListener(page.ClickCancelCrafting);
            page.joystickThreshold = 0.5f;
            page.joystickLongWait = 0.4f;
            page.joystickShortWait = 0.2f;
            page.filterUI = new TabFilterUI { filterUnits = new List<TabFilterUI.FilterUnit>() };
            // One tab is built per schematics header in GameData.instance, named after the
            // header's filterName. Each tab has selected, left-unselected, right-unselected and
            // highlight masks as children. An empty header list leaves filterUnits empty.
            foreach (SchematicsHeader header in GameData.instance.schematicsHeaders)
            {
                var tab = Ui<MouseInteraction>(page, header.filterName);
                page.filterUI.filterUnits.Add(new TabFilterUI.FilterUnit
                {
                    _tag = header.filterName,
                    filterType = header,
                    selectedMask = Ui<CanvasGroup>(tab, "Selected"),
                    leftUnselectedMask = Ui<CanvasGroup>(tab, "Left Unselected"),
                    rightUnselectedMask = Ui<CanvasGroup>(tab, "Right Unselected"),
                    _highlight = Ui<CanvasGroup>(tab, "Highlight"),
                    _mainXfm = tab.transform,
                    _mouseInteraction = tab
                });
            }

            page.emptySlotPrefab = Rect(prefabs, "Empty Slot");
            page.recipeSlotPrefab = Ui<RecipeSlotUI>(prefabs, "Recipe Slot");
            page.recipeSlotPrefab.craftTooltip = page.recipeSlotPrefab.gameObject.AddComponent<MouseInteraction>();
            page.recipeSlotPrefab.renderer = Ui<KnowledgeUIRenderer>(page.recipeSlotPrefab, "Renderer").gameObject;
            page.recipeGroupPrefab = Ui<RecipeGroupUI>(prefabs, "Recipe Group");
            page.inventorySectionMouseover = Ui<MouseInteraction>(page, "Inventory Section");
            page.onlyCraftableMessage = Ui<OnlyCraftableInUI>(page, "Only Craftable");
            page.ingredientListUnits = new List<RecipeListIngredientUI>();
            // Three ingredient rows are built, coloured white by default, yellow for recursive and
            // red for not enough.
            for (int i = 0; i < 3; i++)
            {
                var ingredient = Ui<RecipeListIngredientUI>(page, "Ingredient " + i);
                ingredient.defaultColor = Color.white;
                ingredient.recursiveColor = Color.yellow;
                ingredient.notEnoughColor = Color.red;
                page.ingredientListUnits.Add(ingredient);
            }
            page.craft1Prompt = Prompt(page, "Craft 1");
            page.craft5Prompt = Prompt(page, "Craft 5");
            page.craftAllPrompt = Prompt(page, "Craft All");
            // The mk prompts reuse the labels of the prompts above, so "Craft 1 Prompt", "Craft 5
            // Prompt" and "Craft All Prompt" each appear twice under the page.
            page.mkCraft1Prompt = Prompt(page, "Craft 1");
            page.mkCraft5Prompt = Prompt(page, "Craft 5");
            page.mkCraftAllPrompt = Prompt(page, "Craft All");
            page.mkAssignToPrimarySlotPrompt = Prompt(page, "Assign to Primary Slot");
            page.mkAssignToSecondarySlotPrompt = Prompt(page, "Assign to Secondary Slot");
            page.clearQueuePrompt = Prompt(page, "Clear Queue");
            page.changeTabsPrompt = Prompt(page, "Change Tabs");

            var knowledge = Ui<KnowledgeDataHolder>(page, "Knowledge");
            // For each recipe, this sets the sub-header's text override to its name and its colour
            // override to white. It also points the recipe's targetObject at a new child of
            // Knowledge named after the result's display name, which changes the recipe objects
            // held by GameData itself.
            foreach (SchematicsRecipeData recipe in GameData.instance.schematicsRecipes)
            {
                knowledge.schematicsHeaderTextOverrides[recipe.subHeader] = recipe.subHeader.name;
                knowledge.schematicsHeaderColorOverrides[recipe.subHeader] = Color.white;
                recipe.targetObject = Child(knowledge.transform, ResourceInfo.GetInfo(recipe.resultId).displayName).gameObject;
            }
            return page;
        }

        static void TechTree(Component hud, Transform prefabs)
        {
            // The tech tree is registered under MenuType.TechTree; its container, node and
            // category-button templates go under prefabs.
            var tree = Ui<TechTreeGrid>(hud, "Tech Tree");
            tree.gameObject.AddComponent<CanvasGroup>();
            MenuSystem.menus[MenuType.TechTree] = tree;
            // The dependency-line template, with its segment image and width 4, is attached to the
            // category container template.
            var line = Ui<TechTreeDependencyLine>(prefabs, "Dependency Line");
            line.lineSegmentPrefab = Ui<Image>(prefabs, "Line Segment");
            line.lineWidth = 4f;
            tree.containerPrefab = Ui<TechTreeCategoryContainer>(prefabs, "Category");
            tree.containerPrefab.dependencyLinePrefab = line;
            tree.nodePrefab = Ui<TechTreeNode>(prefabs, "Node");
            // The node template's recipe slot is a RecipeSlotUI added to the node's own object,
            // not to a child.
            tree.nodePrefab.recipe = tree.nodePrefab.gameObject.AddComponent<RecipeSlotUI>();
            tree.categoryButtonPrefab = Ui<TechTreeCategoryButton>(prefabs, "Category Button");
            // The category button template gets a single-entry name array holding its "Name" text.
            tree.categoryButtonPrefab.categoryNames = new[] { Ui<TextMeshProUGUI>(tree.categoryButtonPrefab, "Name") };
            Ui<RecommendedTech>(tree, "Recommended Tech");
            Ui<TechTreeBlockedTierUI>(tree, "Blocked Tier");
        }

        /// <summary>
        /// Every radial button, whether template or live, gets an arcSpacing of 45.
        /// </summary>
        static RadialMenuButtonUI RadialButton(Transform parent, string name)
        {
            var button = Ui<RadialMenuButtonUI>(parent, name);
            button.arcSpacing = 45f;
            return button;
        }

        /// <summary>
        /// Builds count slots named "Slot 0" onward, each with order equal to its index. A count of
        /// 0 returns an empty list.
        /// </summary>
        static List<InventoryResourceSlotUI> Slots(Component parent, int count)
        {
            var slots = new List<InventoryResourceSlotUI>();
            for (int i = 0; i < count; i++)
            {
                var slot = Ui<InventoryResourceSlotUI>(parent, "Slot " + i);
                slot.order = i;
                slots.Add(slot);
            }
            return slots;
        }

        /// <summary>
        /// Builds the object the same way as Part: a new RectTransform child of parent named name,
        /// with T added to it and returned.
        /// </summary>
        static T Ui<T>(Component parent, string name) where T : Component => Rect(parent.transform, name).gameObject.AddComponent<T>();

        /// <summary>
        /// text is used twice: with " Prompt" appended as the object name, and as the text of a
        /// "Label" child.
        /// </summary>
        static ButtonPromptUI Prompt(Component parent, string text)
        {
            var prompt = Ui<ButtonPromptUI>(parent, text + " Prompt");
            prompt.label = Ui<TextMeshProUGUI>(prompt, "Label");
            prompt.label.text = text;
            return prompt;
        }
    }
}
