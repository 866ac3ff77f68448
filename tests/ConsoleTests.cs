/*
 * Drives the in-game command terminal with typed lines and checks both its log output and the game
 * state each command changes. GameScene starts a session for a case. It holds the local player's
 * body, server inventory and spawn points, and it adds a spawn named Lima that carries a child box
 * collider. On Dispose it tears all of that down. Run clears the terminal buffer, runs one line
 * that may hold several commands split by semicolons, and returns the logged messages with error
 * entries marked. Game-mode cases go through WithGameMode, which restores the ore statics those
 * commands can change.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CommandTerminal;
using UnityEngine;
using Xunit;

public class ConsoleTests
{
    /// <summary>
    /// Meant for a using declaration, so the added objects are destroyed and the session ended even
    /// when an assertion throws.
    /// </summary>
    sealed class GameScene : IDisposable
    {
        /// <summary>
        /// Every object made through Add, which Dispose destroys.
        /// </summary>
        readonly List<GameObject> objects = new List<GameObject>();

        /// <summary>
        /// Session.Start comes first, because the lines below read Player.instance, the local
        /// player's inventory and a spawn point from the running session.
        /// </summary>
        public GameScene()
        {
            Session.Start();
            Body = Player.instance.fpcontroller;
            Inventory = NetworkLibrary.LocalPlayer.serverInventory;
            // Home is looked up before Lima is added, so it is whichever scene spawn
            // FindObjectOfType returns first and can never be Lima.
            Home = UnityEngine.Object.FindObjectOfType<PlayerSpawnLocationData>();
            Lima = Spawn("Lima", new Vector3(100f, 20f, -40f));
            GameObject pad = new GameObject("Pad");
            pad.transform.SetParent(Lima.transform, false);
            // The pad is a 4 x 1 x 4 box collider at Lima's own position; the teleport tests
            // expect the body to end at y 22 there, two above the spawn.
            pad.AddComponent<BoxCollider>().size = new Vector3(4f, 1f, 4f);
        }

        public PlayerFirstPersonController Body { get; }

        public ServerInventory Inventory { get; }

        public PlayerSpawnLocationData Home { get; }

        public PlayerSpawnLocationData Lima { get; }

        /// <summary>
        /// Use this for anything a case creates, so the object is gone before the next case starts.
        /// </summary>
        public GameObject Add(string name)
        {
            var go = new GameObject(name);
            objects.Add(go);
            return go;
        }

        PlayerSpawnLocationData Spawn(string name, Vector3 position)
        {
            PlayerSpawnLocationData spawn = Add(name).AddComponent<PlayerSpawnLocationData>();
            spawn.transform.position = position;
            return spawn;
        }

        /// <summary>
        /// Terminal.IsClosed is reset here because one case opens the terminal, and the flag is
        /// static and outlives the scene.
        /// </summary>
        public void Dispose()
        {
            objects.ForEach(UnityEngine.Object.DestroyImmediate);
            Session.End();
            Terminal.IsClosed = true;
        }
    }

    /// <summary>
    /// The buffer is cleared first so that only this line's logs are returned. An error log gets an
    /// "Error: " prefix, so "add 1 2 3 4" returns ["Error: add takes between 1 and 3 arguments, 4
    /// given"]. A line with several commands returns their messages in order.
    /// </summary>
    static List<string> Run(string line)
    {
        Terminal.Buffer.Clear();
        Terminal.Shell.RunCommand(line);
        return Terminal.Buffer.Logs.Select(l => (l.type == LogType.Error ? "Error: " : "") + l.message).ToList();
    }

    [Fact]
    public void HelpSearchListsAndChangesetRunFromOneTypedLine()
    {
        using var scene = new GameScene();

        // Five commands share one log, so the checks below find entries by content, or by offset
        // from the list header.
        List<string> log = Run("help; help add; search iron ore; list_resources; cs");

        Assert.Equal(PlayerConsoleCheats.HELP_TEXT, log[0]);
        Assert.Contains("<b>add|addres|add_resource</b> - \"Add resources by ID, Name, or Bundle Name ('bb' etc.). Pass 'true' to also add to toolbar.\"", log);
        Assert.Contains("<b>teleport|tp</b> - \"Respawn or Teleport to a specific point\"", log);
        Assert.Contains("<b>Name</b>           : add|addres|add_resource", log);
        Assert.Contains("<b>Min # Arguments</b>: 1", log);
        Assert.Contains("<b>Max # Arguments</b>: 3", log);
        Assert.Contains("<b>Search results for:\niron ore</b>\n", log);
        Assert.Contains("\n<b>Resources (1):</b>\n[color=#FBBE15]Resource 'Iron_Ore' (ID: 1)[/color]\nProbably displayed the first few results, console has a max limit of displayable characters.", log);

        // The list is found by its header prefix. It prints two items per entry, so its 15 objects
        // fill eight entries, listStart to listStart + 7, and the changeset line from cs is the
        // entry at listStart + 8.
        int listStart = log.IndexOf(log.First(l => l.StartsWith("<b>List of 15 objects</b>\n")));
        Assert.Equal("<b>List of 15 objects</b>\n1. [ - Iron_Ore (ID: 1)]               2. [ - Copper_Ore (ID: 2)]               ", log[listStart]);
        Assert.Equal("3. [ - Iron_Ingot (ID: 3)]               4. [ - Plantmatter (ID: 4)]               ", log[listStart + 1]);
        Assert.Equal("5. [Core - Research_Core (ID: 5)]               6. [ - Pickaxe (ID: 6)]               ", log[listStart + 2]);
        Assert.Equal($"Changeset #: {Application.version}", log[listStart + 8]);
    }

    [Fact]
    public void SearchNeedsEveryTermInOneFieldAndHelpOfAnUnknownNameSearches()
    {
        using var scene = new GameScene();
        NarrativeEntryData welcome = GameData.instance.narrativeEntries.AllContainedSOs.First(n => n.name == "01_Intro_Welcome");
        // Two objects point at the same narrative entry, yet the search below is still expected to
        // report it once.
        scene.Add("Radio").AddComponent<NarrativeObject>()._narrativeEntryData = welcome;
        scene.Add("Radio").AddComponent<NarrativeObject>()._narrativeEntryData = welcome;

        // help with a name that is not a command is expected to fall back to a search, here
        // finding Copper_Ore.
        Assert.Contains("\n<b>Resources (1):</b>\n[color=#FBBE15]Resource 'Copper_Ore' (ID: 2)[/color]\nProbably displayed the first few results, console has a max limit of displayable characters.", Run("help copper"));
        Assert.Contains("\n<b>Narrative Entrys (1):</b>\n[color=#81C4DE]Narrative Entry '01_Intro_Welcome' (ID: 501)[/color]\nProbably displayed the first few results, console has a max limit of displayable characters.", Run("find used 2"));
        // Per the test name, every term has to match within a single field; no item is expected to
        // match both iron and drill that way.
        Assert.Contains("<i>No results found</i>", Run("find iron drill"));

        // With the terminal open, the log starts with an echo of the typed line, and the search
        // result is expected at index 2 rather than 0.
        Terminal.IsClosed = false;
        List<string> open = Run("find copper");
        Assert.Equal("> find copper", open[0]);
        Assert.StartsWith("\n<b>Resources (1):</b>\n[color=#FBBE15]Resource 'Copper_Ore'", open[2]);
    }

    [Fact]
    public void AddReportsUnknownNamesAndPutsMoreThanAFullStackInANewSlotClearFillAndCoresChangeThePlayersInventory()
    {
        using var scene = new GameScene();

        Assert.Equal(new List<string> { "Error: Unable to find resource(s) for search value unobtainium" }, Run("add unobtainium"));
        Assert.Equal(new List<string> { "Error: add takes between 1 and 3 arguments, 4 given" }, Run("add 1 2 3 4"));
        // A bare ID adds one full max stack of 250. Adding 5 more brings the total to 255, and by
        // the test name those 5 go into a new slot.
        Assert.Equal(new List<string> { "Added 250 of Iron_Ore (Total: 250) to Inventory. Was capped at max stack 250" }, Run("add 1"));
        Assert.Equal(new List<string> { "Added 5 of Iron_Ore (Total: 255) to Inventory. Was capped at max stack 250" }, Run("add iron_ore 5"));
        Assert.Empty(Run("add research_core"));
        // A quoted name with a space counts as one argument, so "copper ore" 40 adds 40 of ID 2.
        Run("add 3 1; add \"copper ore\" 40");
        Assert.Equal(1, scene.Inventory.GetResourceAmount(3));
        Assert.Equal(40, scene.Inventory.GetResourceAmount(2));

        Run("clear_inventory");
        Assert.Empty(scene.Inventory.inventory);

        // 660 items is 250 + 250 + 100 + 50 plus ten single items, which is fourteen slots; the
        // fill is also expected to set _disableResourceBulk.
        Assert.Equal(new List<string> { "Added 660 items to Inventory" }, Run("fill_inventory"));
        Assert.True(scene.Inventory._disableResourceBulk);
        Assert.Equal(new[] { 250, 250, 100, 50, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 }, scene.Inventory.inventory.Select(s => s.quantity));

        // Cores are ID 5. After takecores clears them, the inventory is still expected to hold 14
        // slots.
        Assert.Equal(new List<string> { "Added total of 12 of pure data cores" }, Run("givecores 12"));
        Assert.Equal(12, scene.Inventory.GetResourceAmount(5));
        Assert.Equal(new List<string> { "All data core types cleared from inventory" }, Run("takecores"));
        Assert.Equal(0, scene.Inventory.GetResourceAmount(5));
        Assert.Equal(14, scene.Inventory.inventory.Count);
    }

    [Fact]
    public void TeleportToCoordinatesANamedSpawnButNotAnUnknownNameAndListTargets()
    {
        using var scene = new GameScene();

        // Coordinates near a named spawn report that spawn's name, and the body lands at (100, 22,
        // -40), two above Lima's position rather than at the typed y of 0.
        Assert.Equal(new List<string> { "<b>Teleported rocketeer(s) to \"[color=yellow]Lima[/color]\"</b>" }, Run("tp 100,0,-40"));
        Assert.Equal(new Vector3(100f, 22f, -40f), scene.Body.transform.position);

        // Coordinates away from any spawn report "point", and y is expected to become 7, not the
        // typed 3.
        Assert.Equal(new List<string> { "<b>Teleported rocketeer(s) to \"[color=yellow]point[/color]\"</b>" }, Run("tp 7,3,9"));
        Assert.Equal(new Vector3(7f, 7f, 9f), scene.Body.transform.position);

        // Expected to end at (7, 9, 9), which keeps the last x and z.
        Run("tp home");
        Assert.Equal(new Vector3(7f, 9f, 9f), scene.Body.transform.position);

        // Spawn names are matched regardless of case, so LIMA finds Lima.
        Run("tp LIMA");
        Assert.Equal(new Vector3(100f, 22f, -40f), scene.Body.transform.position);

        scene.Body.transform.position = Vector3.zero;
        // With no argument, tp is expected to land at Lima again, the target of the previous
        // teleport, and not at Home.
        Run("tp");
        Assert.Equal(new Vector3(100f, 22f, -40f), scene.Body.transform.position);
        Vector3 home = scene.Home.transform.position;
        // An unknown name only prints a warning. Neither the body nor the Home spawn moves.
        Assert.Equal(new List<string> { "<color=#ffd420>Unable to find a Teleport point that matches \"nowhere\" </color>" }, Run("tp nowhere"));
        Assert.Equal(new Vector3(100f, 22f, -40f), scene.Body.transform.position);
        Assert.Equal(home, scene.Home.transform.position);

        // Only the first three and the last two targets are checked.
        List<string> targets = Run("tplist");
        Assert.Equal(new[] { "Home", "Lima", "mining start" }, targets.Take(3));
        Assert.Equal(new[] { "XRAY", "Production_Terminal" }, targets.Skip(targets.Count - 2));
    }

    [Fact]
    public void TeleportInAMultiplayerGameFindsPlayersByNameOrIndexBeforeSpawnLocations()
    {
        using var scene = new GameScene();
        // Leaving single-player makes tp look at joined players. Ada and a player also named Lima
        // join at set display positions.
        FlowManager.isSinglePlayerGame = false;
        NetworkedPlayer ada = Session.Join("Ada", out _);
        ada.display.transform.position = new Vector3(-30f, 0f, 30f);
        Session.Join("Lima", out _).display.transform.position = new Vector3(60f, 0f, 60f);

        Run("tp home");
        Assert.Equal(new Vector3(0f, 12f, 0f), scene.Body.transform.position);

        // A joined player named Lima is chosen over the Lima spawn, landing one above the player's
        // display position.
        Assert.Equal(new List<string> { "<b>Teleported rocketeer(s) to \"[color=yellow]Lima[/color]\"</b>" }, Run("tp lima"));
        Assert.Equal(new Vector3(60f, 1f, 60f), scene.Body.transform.position);

        // A player can also be picked by netId.
        Run("tp " + ada.netId);
        Assert.Equal(new Vector3(-30f, 1f, 30f), scene.Body.transform.position);
    }

    [Fact]
    public void SetLanguageMatchesWholeNamesOnly()
    {
        using var scene = new GameScene();
        // The language is put back to en in finally, so a failed assertion does not leave later
        // cases in another language.
        try
        {
            Assert.Equal(new List<string> { "Language has been set to [color=#FBBE15]French[/color]" }, Run("setlang fr"));
            Assert.Equal(new List<string> { "Language has been set to [color=#FBBE15]English[/color]" }, Run("setlang en"));
            Assert.Equal("en", LocalizationManager.Instance.LanguageSetting);
            // A quoted two-word name selects zh-TW. The partial name e matches no whole name, so
            // the setting stays zh-TW.
            Run("setlang \"traditional chinese\"");
            Assert.Equal("zh-TW", LocalizationManager.Instance.LanguageSetting);
            Run("setlang e");
            Assert.Equal("zh-TW", LocalizationManager.Instance.LanguageSetting);
        }
        finally
        {
            LocalizationManager.Instance.LanguageSetting = "en";
        }
    }

    /// <summary>
    /// The finally resets orePerVoxel to 1 and infiniteOre to false even when the body throws,
    /// since gms and gmp can change them.
    /// </summary>
    static void WithGameMode(Action<FlowManager> run)
    {
        using var scene = new GameScene();
        try
        {
            run(FlowManager.instance);
        }
        finally
        {
            GameData.orePerVoxel = 1;
            GameData.infiniteOre = false;
        }
    }

    [Fact]
    public void GameModePresetSettingsAutosaveSpeedAndHudRunFromTypedLines()
    {
        WithGameMode(flow =>
        {
            // Applying the Creative preset is expected to set preset ID 1.
            Assert.Equal(new List<string> { "Applying game mode preset \"Creative\" (in-game label: [color=#FBBE15]Creative[/color])" }, Run("gmp creative"));
            Assert.Equal(1, flow._presetId);

            Assert.Equal(new List<string> { "Game mode setting [color=#FBBE15]World_OrePerVoxel[/color] is now set to [color=#FBBE15]6[/color]" }, Run("gms World_OrePerVoxel 6"));
            Run("gms General_CatSounds false");
            // Changing one setting makes the save state's settings the override for a new game and
            // marks them as custom.
            Assert.Same(SaveState.instance.gameModeSettings, flow._newGameSettingsOverride);
            Assert.True(SaveState.instance.HasCustomGameSettings);
            // overrides lists only the changed settings, in the highlight colour. A prefix such as
            // world_ matches regardless of case and lists unchanged settings in white.
            Assert.Equal(new List<string> { "General_CatSounds = <color=#FFEB04FF>0</color>", "World_OrePerVoxel = <color=#FFEB04FF>6</color>" }, Run("gms overrides"));
            Assert.Equal(new List<string> { "World_InfiniteOre = <color=#FFFFFFFF>1</color>", "World_OrePerVoxel = <color=#FFEB04FF>6</color>" }, Run("gms world_"));

            // DEFAULT drops the override, so only CatSounds is left.
            Run("gms World_OrePerVoxel DEFAULT");
            Assert.Equal(new List<string> { "General_CatSounds = <color=#FFEB04FF>0</color>" }, Run("gms overrides"));
            // With no argument, gms prints one entry per setting.
            Assert.Equal(GameModeSetting.instance.Settings.Count, Run("gms").Count);

            // With no argument, autosave_speed turns fast saving on; with false it turns it off
            // and leaves speedrun false.
            Assert.Equal(new List<string> { "Auto save speed is now FAST" }, Run("autosave_speed"));
            Assert.Equal(new List<string> { "Auto save speed is now normal" }, Run("autosave_speed false"));
            Assert.False(SaveState.instance.speedrun);

            HUDData hud = ProgressionManager.Instance.Data.HUDData;
            // With only the toolbar hidden, the first hud call is expected to hide all three
            // parts, and the second to show them all.
            hud.HideToolbarUI = true;
            Run("hud");
            Assert.True(hud.HideInteractionHints && hud.HideToolbarUI && hud.HidePausePromptUI);
            Run("hud");
            Assert.False(hud.HideInteractionHints || hud.HideToolbarUI || hud.HidePausePromptUI);
        });
    }

    [Fact]
    public void GameModeCommandsRefuseUnknownAndPlayerSettingNamesAndUnknownPresets()
    {
        WithGameMode(flow =>
        {
            Assert.Equal(new List<string> { "There is no game mode setting named [color=#ffd420]Nonsense[/color]" }, Run("gms Nonsense 1"));
            // Names that belong to the player game settings, such as WeatherSetting, are refused.
            Assert.StartsWith("Unable to change PlayerGameSettings values", Run("gms WeatherSetting 1").Single());
            // Resetting a setting that has no override is refused.
            Assert.Equal(new List<string> { "Game mode setting [color=#FBBE15]World_OrePerVoxel[/color] is already set to its default value, unable to set a value that doesn't exist in overrides" }, Run("gms World_OrePerVoxel default"));
            Assert.Equal(new List<string> { "Error: Unable to find game mode preset with the search term \"hardcore\"" }, Run("gmp hardcore"));
            // None of these refused commands may leave an override or move the preset ID off 0.
            Assert.Empty(SaveState.instance.gameModeSettings);
            Assert.Equal(0, flow._presetId);
        });
    }

    [Fact]
    public void ToolbarsClearHasItsOwnHelp()
    {
        // This case starts no session. By the test name, tc is the toolbars_clear alias, and its
        // description has to differ from that of takecores.
        string takeCores = Run("help takecores").First(l => l.StartsWith("<b>Description</b>"));
        string clearToolbars = Run("help tc").First(l => l.StartsWith("<b>Description</b>"));
        Assert.NotEqual(takeCores, clearToolbars);
    }

    [Fact]
    public void AudioCommandsPlayVoiceLinesAndSetPlaceholderVoices()
    {
        using var scene = new GameScene();
        // The expected text comes from the same translation lookup, so the check holds in any
        // language.
        Assert.Equal(new List<string> { $"Playing \"intro\" with \"{LocalizationManager.Instance.GetTranslation("intro")}\"" }, Run("vo 01_intro_welcome"));
        Assert.StartsWith("Error: Holder \"paladin\" was found, but it does not have an audio clip", Run("vo paladin").Single());

        // audio_vo sets the progression data's PlaceholdersEnabled flag on or off.
        Assert.Equal(new List<string> { "Placeholder text dialogue has been turned on" }, Run("audio_vo true"));
        Assert.True(ProgressionManager.Instance.Data.PlaceholdersEnabled);
        Run("audio_vo false");
        Assert.False(ProgressionManager.Instance.Data.PlaceholdersEnabled);
    }

    [Fact]
    public void ToolbarsClearEmptiesTheToolbar()
    {
        using var scene = new GameScene();
        // The trailing true also puts each added item on the toolbar, so ID 14 is expected among
        // the slots.
        Run("add Pickaxe 1 true; add Laser_Gun 1 true");
        // The slot list is read once, so toolbars_clear has to write -1 into this same list for
        // the check below to pass.
        List<int> slots = NetworkLibrary.LocalPlayer.toolbarSettings.slotResIds;
        Assert.Contains(14, slots);

        Assert.Equal(new List<string> { "Either inventory was full or manually removed to empty them." }, Run("toolbars_clear"));
        Assert.All(slots, id => Assert.Equal(-1, id));
    }

    [Fact]
    public void CopyLogCopiesThePlayerLogBesideIt()
    {
        using var scene = new GameScene();
        // A fresh GUID marker shows the copy holds this run's log rather than an older one.
        string marker = "console copylog " + Guid.NewGuid();
        Debug.Log(marker);
        string copy = Path.Combine(Application.persistentDataPath, "Player-copy.log");

        // copylog is expected to write Player-copy.log into persistentDataPath and report that
        // folder; openlog and opensave each report the folder as well.
        Assert.Equal(new List<string> { $"Folder: {Application.persistentDataPath}" }, Run("copylog"));
        Assert.Contains(marker, File.ReadAllText(copy));
        Assert.Equal(new List<string> { $"Folder: {Application.persistentDataPath}", $"Folder: {Application.persistentDataPath}" }, Run("openlog; opensave"));
    }

    [Fact]
    public void ProgressionCommandsRaiseUpgradesGiveScansSetUpgradesAndToggleKeyItems()
    {
        using var scene = new GameScene();
        ProgressionManager progression = ProgressionManager.Instance;
        UpgradeInfo speed = GameData.instance.upgrades.AllContainedSOs[0];
        UpgradeInfo crank = GameData.instance.upgrades.AllContainedSOs[1];

        // Both alltech and at are run; the first two upgrades are then expected at 110 and 35, and
        // the first upgrade's unlock at unlocked.
        Run("alltech; at");
        Assert.Equal(110f, progression.GetUpgradeValue(speed));
        Assert.Equal(35f, progression.GetUpgradeValue(crank));
        Assert.True(progression.Data.TechTree.IsUnlocked(speed.linkedUnlockInstance));

        Run("scanall");
        // scanall is expected to leave every unlock with exactly one scan.
        Assert.Equal(new[] { 1, 1 }, GameData.instance.unlocks.AllContainedSOs.Select(progression.Data.TechTree.GetScans));

        Assert.Equal(new List<string> { "Upgrade [CrankDuration] value is now 50" }, Run("upgrade crankduration 50"));
        // The unknown name is reported with its space turned into an underscore, so "warp speed"
        // appears as warp_speed.
        Assert.Equal(new List<string> { "Error: Unable to find upgrade with a name of \"warp_speed\"" }, Run("up \"warp speed\" 5"));

        // gate_key matches the key item KI_Gate_Key_0. The message is built from the translation
        // lookup, so it holds in any language.
        string on = $"Key Item \"[color=#ffd420]KI_Gate_Key_0[/color]\"(\"{LocalizationManager.Instance.GetTranslation("KI_Gate_Key")}\") is now [color=green]ON[/color].";
        Assert.Equal(new List<string> { on }, Run("key_item gate_key"));
        Assert.True(progression.IsKeyItemActivated(GameData.instance.keyItems.AllContainedSOs[0]));
        // A second ki with no value toggles the item off; the explicit false that follows leaves
        // it off.
        Assert.Equal(new List<string> { on.Replace("[color=green]ON", "[color=red]OFF") }, Run("ki gate_key"));
        Run("ki gate_key false");
        Assert.Empty(progression.Data.ActivatedKeyItems);
        // Items of type Placeholder are refused and are not activated.
        Assert.Equal(new List<string> { "Error: Unable to find key item with a name of \"placeholder_key\". It is of type Placeholder, which is intended useless." }, Run("ki placeholder_key"));
        Assert.Empty(progression.Data.ActivatedKeyItems);
    }

    [Fact]
    public void TapWireScansCountToSixteenAndInsertsFillOnlyBaysOneToFour()
    {
        using var scene = new GameScene();

        // A bare tapwire_scan adds 1 and tws 4 adds four more, out of 16.
        Assert.Equal(new List<string> { "Pulse scans: 1 / 16", "Pulse scans: 5 / 16" }, Run("tapwire_scan; tws 4"));
        // The bare insert fills bay 1 and twi 4 fills bay 4. twi 1 then changes nothing because
        // bay 1 is already full, leaving the bay state [1, 0, 0, 1].
        Assert.Equal(new List<string> { "Tapwire Bays: 1 / 4", "Tapwire Bays: 2 / 4", "Tapwire Bays: 2 / 4" }, Run("tapwire_insert; twi 4; twi 1"));
        // Valid bay numbers run from 1 to 4, so 0 and 5 give errors.
        Assert.Equal(new List<string> { "Error: Invalid Tap Wire Delay Interface Bay 0", "Error: Invalid Tap Wire Delay Interface Bay 5" }, Run("twi 0; twi 5"));
        Assert.Equal(new[] { 1, 0, 0, 1 }, PlayerQuestSystem.Instance.Data.CitadelPulseInterfacesWireBaysState);
    }

    [Fact]
    public void QuestListsPrintActiveAndCompletedQuestsInDependencyOrder()
    {
        using var scene = new GameScene();
        PlayerQuestSystem quests = PlayerQuestSystem.Instance;
        Dictionary<int, QuestData> byId = quests.QuestDictionary;
        // Completing quests 600, 601 and 602 is expected to leave 603 as the only active quest;
        // the completed ones print in that order.
        quests.CompleteQuest(byId[600]);
        quests.CompleteQuest(byId[601]);
        quests.CompleteQuest(byId[602]);

        Assert.Equal(new List<string> { "Active Quests", "------------------", "<#ffd420>" + Line(byId[603]) + "</color>" }, Run("quests_active"));
        Assert.Equal(new List<string> { "Completed Quests", "------------------", "<#ffd420>" + Line(byId[600]) + "</color>", "<#ffd420>" + Line(byId[601]) + "</color>", "<#ffd420>" + Line(byId[602]) + "</color>" }, Run("qc"));
    }

    [Fact]
    public void AQuestChainPrintedOnTheLastPassIsNotLostButACycleIs()
    {
        using var scene = new GameScene();
        List<QuestData> all = GameData.instance.quests.AllContainedSOs;
        var chain = new List<QuestData>();
        // Builds a chain of 25 completed quests, Q0 to Q24, where each quest's previous ID is the
        // one before it. Q0 points at 899, which is not in the chain.
        for (int i = 0; i < 25; i++)
        {
            var quest = new QuestData { UniqueId = 900 + i, name = "Q" + i, PreviousQuest = new QuestData.QuestReference { ID = 899 + i } };
            chain.Add(quest);
            PlayerQuestSystem.Instance.Data.CompletedQuests.Add(quest.index);
        }
        // The chain replaces the game's quest list, and finally puts the original list back.
        GameData.instance.quests.AllContainedSOs = chain;
        try
        {
            // Q24 ends the chain and is expected as the last line, so a quest that is printed only
            // on the final pass still appears.
            Assert.Equal("<#ffd420>" + Line(chain[24]) + "</color>", Run("qc").Last());

            // Pointing Q0 at Q24 closes a cycle of 25. The cycle is expected to print nothing but
            // the fallback line.
            chain[0].PreviousQuest.ID = 924;
            Assert.Equal(new List<string> { "Completed Quests", "------------------", "...And a little lost..." }, Run("qc"));
        }
        finally
        {
            GameData.instance.quests.AllContainedSOs = all;
        }
    }

    /// <summary>
    /// Builds the text the quest lists are expected to print for one quest, in the shape of a C#
    /// anonymous type's ToString: { name = …, category = …, desc = … }.
    /// </summary>
    static string Line(QuestData quest) => $"{{ name = {quest.name}, category = {quest.category}, desc = {quest.description} }}";
}
