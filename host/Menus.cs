/*
 * Builds the in-game menu canvas and hooks several menus to machine prefabs. BuildMenus creates
 * the root and a Prefabs container and registers the MOLE menus in MenuSystem.menus. It then finds
 * the MachineManager and, through OpenedBy, attaches a MachineMenuInteraction to named children of
 * its "Machine Prefabs" object so each one opens its menu. Menu adds a CanvasGroup to every menu
 * it creates, and the per-machine builders fill in their child widgets. PingHud and GamesHud build
 * multiplayer overlays, with GamesHud sizing its team list from CONFIG.MaxNexusPlayerTeams.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        static void BuildMenus()
        {
            var menus = Rect(null, "Menus");
            menus.gameObject.AddComponent<Canvas>();
            Transform prefabs = Child(menus, "Prefabs");
            GamesHud(menus, prefabs);
            MenuSystem.menus[MenuType.Mole] = Menu<MoleUI>(menus, "MOLE Menu");
            var size = Menu<TerrainManipulatorSizeUI>(menus, "MOLE Size Menu");
            Serialized(size, "radialButtonPrefab", RadialButton(prefabs, "Radial Button"));
            MenuSystem.menus[MenuType.MoleSize] = size;
            // A MachineManager must exist in the loaded scene, with a "Machine Prefabs" child
            // holding Nexus, Planter, Production Terminal and Fuel Generator. If a lookup returns
            // null, the OpenedBy call for it throws when it reads parent.transform.
            var manager = Object.FindObjectOfType<MachineManager>();
            Transform machines = manager.transform.Find("Machine Prefabs");
            OpenedBy(machines.Find("Nexus"), NexusMenu(menus, prefabs));
            // The slot count comes from the first PlanterDefinition among the machine definitions;
            // First throws if there is none.
            OpenedBy(machines.Find("Planter"), PlanterMenu(menus, manager.machineDefinitions.OfType<PlanterDefinition>().First().capacity));
            OpenedBy(machines.Find("Production Terminal"), TerminalMenu(menus));
            OpenedBy(machines.Find("Fuel Generator"), PowerNetworkMenu(menus));
        }

        static void OpenedBy(Transform visuals, UIMenu menu)
        {
            var interaction = Part<MachineMenuInteraction>(visuals, "Menu Interaction");
            // The interaction object gets a unit-size BoxCollider and a reference to the menu it
            // opens.
            interaction.gameObject.AddComponent<BoxCollider>().size = Vector3.one;
            interaction.menu = menu;
        }

        static T Menu<T>(Component menus, string name) where T : UIMenu
        {
            // Every menu built here gets a CanvasGroup on its own object.
            var menu = Part<T>(menus, name);
            menu.gameObject.AddComponent<CanvasGroup>();
            return menu;
        }

        static PlanterUI PlanterMenu(Component menus, int capacity)
        {
            var ui = Menu<PlanterUI>(menus, "Planter Menu");
            ui.outputInventoryUI = Part<InventoryGridUI>(ui, "Output");
            ui.plantSlots = new List<PlanterSlotUI>();
            // One slot is built per unit of capacity; for example, capacity 3 gives "Plant 0" to
            // "Plant 2", each with an inventory slot child.
            for (int i = 0; i < capacity; i++)
            {
                var slot = Part<PlanterSlotUI>(ui, "Plant " + i);
                slot.planterSlot = Part<InventoryResourceSlotUI>(slot, "Slot");
                ui.plantSlots.Add(slot);
            }
            return ui;
        }

        static PowerMenu PowerNetworkMenu(Component menus)
        {
            var ui = Menu<PowerMenu>(menus, "Power Menu");
            // Exactly four usage rows are built, each with a CanvasGroup.
            ui.powerUsageInfos = new MachineUsageInfoUI[4];
            for (int i = 0; i < ui.powerUsageInfos.Length; i++)
            {
                ui.powerUsageInfos[i] = Part<MachineUsageInfoUI>(ui, "Usage " + i);
                ui.powerUsageInfos[i].gameObject.AddComponent<CanvasGroup>();
            }
            return ui;
        }

        static ProductionTerminalMenu TerminalMenu(Component menus)
        {
            var ui = Menu<ProductionTerminalMenu>(menus, "Production Terminal Menu");
            ui.mouseUpgradeButton = Part<ProductionTerminalUpgradeButton>(ui, "Upgrade Button");
            ui.mouseUpgradeButton.validButtonColor = Color.green;
            ui.mouseUpgradeButton.invalidButtonColor = Color.red;
            // The celebration component goes on a "Celebration" child of the terminal menu.
            ui.celebration = Child(ui.transform, "Celebration").gameObject.AddComponent<ProductionTerminalCelebration>();
            return ui;
        }

        static NexusUI NexusMenu(Component menus, Transform prefabs)
        {
            var ui = Menu<NexusUI>(menus, "Nexus Menu");
            ui._mouseInteraction = Part<MouseInteraction>(ui, "Cancel Active Game");
            ui._gameConfirmationMenu = Menu<GameConfirmationMenu>(menus, "Game Confirmation");
            ui._nameInputField = Part<NameInputField>(ui, "Name");
            // Names typed into the field are limited to 12 characters.
            ui._nameInputField.characterLimit = 12;

            var fastTravel = Part<NexusUIFastTravelTab>(ui, "Fast Travel");
            var target = Part<NexusUITeleportTarget>(prefabs, "Teleport Target");
            target._mouseInteraction = target.gameObject.AddComponent<MouseInteraction>();
            // The fast-travel and laser-games tab fields are set by name through Serialized. Their
            // templates live under prefabs, and their list parents under the tab itself.
            Serialized(fastTravel, "_teleportEntryPrefab", target.gameObject);
            Serialized(fastTravel, "_teleportListParent", Rect(fastTravel.transform, "Targets"));

            var laserGames = Part<NexusUILaserGamesTab>(ui, "Laser Games");
            Serialized(laserGames, "_teamButtonPrefab", Part<NexusUIPlayerTeamButton>(prefabs, "Team Button"));
            Serialized(laserGames, "_teamButtonsParent", Rect(laserGames.transform, "Teams"));
            Serialized(laserGames, "_matchButtonPrefab", Part<NexusUIMatchTypeButton>(prefabs, "Match Button"));
            Serialized(laserGames, "_matchButtonsParent", Rect(laserGames.transform, "Matches"));
            var entry = Part<NexusUINexusListEntry>(prefabs, "Nexus Entry");
            entry._mouseInteraction = entry.gameObject.AddComponent<MouseInteraction>();
            entry._buttonPrevTeam = Part<MouseInteraction>(entry, "Previous Team");
            entry._buttonNextTeam = Part<MouseInteraction>(entry, "Next Team");
            Serialized(laserGames, "_nexusEntryPrefab", entry);
            Serialized(laserGames, "_nexusEntriesParent", Rect(laserGames.transform, "Nexuses"));
            Serialized(laserGames, "_controllerButtonPromptsLayoutGroup", Part<FastLayoutGroup>(laserGames, "Button Prompts"));
            Serialized(laserGames, "_startGameButton", Part<MouseInteraction>(laserGames, "Start Match"));

            // Each tab pairs a Button with its content tab, and each tab button gets an Animator.
            ui._tabFastTravel = new NexusUI.TabSetup { TabButton = Part<Button>(ui, "Fast Travel Tab"), Content = fastTravel };
            ui._tabLaserGames = new NexusUI.TabSetup { TabButton = Part<Button>(ui, "Laser Games Tab"), Content = laserGames };
            ui._tabFastTravel.TabButton.gameObject.AddComponent<Animator>();
            ui._tabLaserGames.TabButton.gameObject.AddComponent<Animator>();
            return ui;
        }

        static void PingHud(Transform ui)
        {
            var hud = Rect(ui, "Ping HUD").gameObject.AddComponent<MultiplayerPingHUD>();
            hud._pingHUDCanvas = hud.gameObject.AddComponent<Canvas>();
            hud._indicatorContainer = Rect(hud.transform, "Indicators");
            // The indicator area is 1600 by 900, and the world offset is 40 upward.
            hud._indicatorContainer.sizeDelta = new Vector2(1600f, 900f);
            hud.WorldIndicatorOffset = new Vector2(0f, 40f);
            var indicator = Rect(Child(hud.transform, "Prefabs"), "Indicator").gameObject.AddComponent<PingIndicatorUI>();
            // The cast holds because Rect gave the indicator a RectTransform.
            indicator.RectXfm = (RectTransform)indicator.transform;
            indicator._minWidth = 160f;
            hud._pingIndicatorPrefab = indicator;
        }

        static void GamesHud(Component menus, Transform prefabs)
        {
            var hud = Part<MultiplayerGamesHUD>(menus, "Games HUD");
            hud.m_activeGame = Child(hud.transform, "Active Game").gameObject;
            hud.m_lootWorld = Part<LootWorldHUD>(hud, "Loot World");
            hud.m_lootWorld.gameObject.SetActive(false);
            // The team array length comes from CONFIG.MaxNexusPlayerTeams, and names start at 1:
            // "Team 1", "Team 2" and so on.
            hud.m_lootWorld.m_uiTeams = new UIMultiplayerGamesTeam[CONFIG.MaxNexusPlayerTeams];
            for (int i = 0; i < hud.m_lootWorld.m_uiTeams.Length; i++)
            {
                hud.m_lootWorld.m_uiTeams[i] = Part<UIMultiplayerGamesTeam>(hud.m_lootWorld, "Team " + (i + 1));
            }
            hud.m_asteroids = Part<AsteroidsHUD>(hud, "Asteroids");
            hud.m_asteroids.gameObject.SetActive(false);

            var matchOver = Part<MultiplayerGamesMatchOverUI>(prefabs, "Match Over");
            matchOver.m_statsParent = Rect(matchOver.transform, "Stats");
            // The stat-row template reuses the row layout built by SettingsRow.
            matchOver.m_statRowTemplate = SettingsRow(matchOver.m_statsParent, "Stat Row").gameObject;
            hud.m_gameOverUIPrefab = matchOver;
        }
    }
}
