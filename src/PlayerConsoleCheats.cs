/*
 * Registers developer console commands on the CommandTerminal shell. Each command is a static
 * method tagged with RegisterCommand: it reads its CommandArg array, acts on game singletons such
 * as the progression manager, game data, save state, the player inventory or the networking layer,
 * reports through Terminal.Log, and most then call CloseTerminal. Many commands name an
 * autocomplete method in their attribute, which appends candidate names to the shell's results
 * list using a case-insensitive substring test. Name lookups go through CompareObjectName. Search
 * and FindTermInAssets build one output string across several content databases, and Help falls
 * back to Search when its argument is not a command name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using CommandTerminal;
using FMODUnity;
using Mirror;
using MirrorNetworking;
using Rewired;
using UnityEngine;

public partial class PlayerConsoleCheats
{
    public const string HELP_COLOUR_RESOURCE = "#FBBE15";
    public const string HELP_COLOUR_UNLOCK = "#81C4DE";
    public const string HELP_COLOUR_UPGRADE = "#1DB01A";
    public const string HELP_COLOUR_KEYITEM = "#4BAE15";
    public const string HELP_COLOUR_DATABANK = "#FB4EA5";
    public const string HELP_COLOUR_NARRATIVE = "#FB3E15";

    /// <summary>
    /// Printed first by Help when it is called with no arguments, before the list of registered
    /// commands.
    /// </summary>
    public const string HELP_TEXT = "Use Shift+~ to extend the console to full height.\nAny cheat that accepts an 'id' (e.g. adding a resource) can handle both the object unique id (number) or the object name (e.g. \"BB_Floor_Concrete_1x1\").\nYou can run multiple commands delimited by semi-colon \";\". For example \"fill_inventory; tp lima; alltech\"\nPressing Shift+Enter when running a command will prevent the Terminal from automatically closing.";

    /// <summary>
    /// Sends a command line to the shell, appending a trailing semicolon only when one is missing,
    /// so "tp lima" is run as "tp lima;" while "tp lima;" is passed through unchanged.
    /// </summary>
    public static void RunCommand(string command)
    {
        //Only add the semicolon if the player hasn't
        string commandWithSemicolon = command.EndsWith(';') ? command : $"{command};";
        Terminal.Shell.RunCommand(commandWithSemicolon);
    }

    [RegisterCommand("help|h|?", Help = "Display all available commands, or help about a specific command, or find something in the game's content", MaxArgCount = 1, Hint = "\nhelp                     : List all available commands\nhelp add                 : Information about the \"help\" command\nhelp copper              : Search all the game databases for anything matching \"copper\" and display its information")]
    public static void Help(CommandArg[] args)
    {
        // Zero arguments lists every registered command, and one argument looks that name up. The
        // attribute caps the count at one, so no other branch is reachable from the shell.
        if (args.Length == 0)
        {
            Terminal.Log(HELP_TEXT);

            Terminal.Log("All available commands");
            Terminal.Log("------------------\n");

            // Walks the shell's registry in its own enumeration order, printing the bold name and
            // the quoted help string of each entry.
            foreach (CommandTerminal.CommandInfo info in Terminal.Shell.Commands.Values)
            {
                Terminal.Log($"<b>{info.Name}</b> - \"{info.Help}\"");
            }

            CloseTerminal();
        }
        else if (args.Length == 1)
        {
            // The argument is tried as a command name first. Only when that lookup fails is it
            // treated as a content search term.
            if (Terminal.Shell.Commands.TryGetValue(args[0].String, out CommandInfo command))
            {
                Terminal.Log("Command Help");
                Terminal.Log("------------------\n");
                Terminal.Log($"<b>Name</b>           : {command.Name}");
                Terminal.Log($"<b>Description</b>    : {command.Help}");

                // Usage, minimum and maximum lines are printed only when set. A count of zero is
                // treated as "not configured" and omitted.
                if (command.Hint is not null)
                {
                    Terminal.Log($"<b>Usage</b>          : {command.Hint}");
                }

                if (command.MinArgCount > 0)
                {
                    Terminal.Log($"<b>Min # Arguments</b>: {command.MinArgCount}");
                }

                if (command.MaxArgCount > 0)
                {
                    Terminal.Log($"<b>Max # Arguments</b>: {command.MaxArgCount}");
                }
            }
            else
            {
                // Spaces become underscores before searching, so "help iron ore" searches for
                // "iron_ore" as one term, not for two separate words.
                string termConverted = args[0].String.Replace(" ", "_"); 
                Search(new CommandArg[]{ new CommandArg(termConverted) });
            }
        }
    }
    
    [RegisterCommand("medieval_man|alltech|tech|at", Help = "Unlock and activate all tech")]
    public static void UnlockAllTech(CommandArg[] a)
    {
        // The instance is cast to the concrete manager type. If the cast yields null, the command
        // reports and stops before touching any data.
        var progressionManager = ProgressionManager.Instance as ProgressionManager;

        if (progressionManager is null)
        {
            Terminal.LogError($"Unable to run cheat when Progression Manager is not active");
            CloseTerminal();
            return;
        }

        // Progression data is reset while the tech tree is kept, and only then are upgrades
        // raised. The availability and max-level checks below therefore run against the freshly
        // reset state.
        progressionManager.Data.ResetDataButKeepTechTree();
        foreach (UpgradeInfo upgrade in (ProgressionManager.Instance as ProgressionManager).GetAllUpgradesSO())
        {
            // An upgrade is raised by exactly one level per run, and only when its linked unlock
            // is available and it is not already maxed. Running the command again can raise
            // upgrades further until each reaches its maximum.
            if (ProgressionManager.IsUpgradeAvailable(upgrade.linkedUnlockInstance)
                && !ProgressionManager.IsUpgradeMaxedOut(upgrade))
            {
                upgrade.IncreaseLevel();
            }
        }

        CloseTerminal();
    }

    [RegisterCommand("scanall|st", Help = "Gives all scans for all available Unlocks")]
    public static void GiveTechScans(CommandArg[] a)
    {
        // Adds one scan to every unlock flagged to appear in the tech tree, passed in as a single
        // list.
        ProgressionManager.Instance.AddScans(GameData.instance.unlocks.AllContainedSOs.Where(t => t.showInTechTree).ToList(), 1);
        
        CloseTerminal();
    }

    /// <summary>
    /// Shared comparison for every name match in this class: culture-invariant and
    /// case-insensitive, so "assemblerspeed" matches "AssemblerSpeed".
    /// </summary>
    public const StringComparison IC_COMPARE = StringComparison.InvariantCultureIgnoreCase;

    [RegisterCommand("upgrade|up", Help = "Sets a specific upgrade value, overriding tech tree upgrades", MinArgCount = 2, MaxArgCount = 2, AutocompleteMethod = nameof(SetUpgrade_Autocomplete), Hint = "\nupgrade CrankDuration 200    : Sets the value of the Crank Duration upgrade to 200 (actual affect depends on implementation)\nupgrade AssemblerSpeed 150   : Sets the value of the Assembler Speed upgrade to 150 (actual affect depends on implementation)")]
    public static void SetUpgrade(CommandArg[] args)
    {
        // The name is normalised with underscores and then matched case-insensitively against the
        // upgrade assets. The level argument is parsed as a float.
        string upgradeName   = args[0].String.Replace(" ", "_");
        float  upgradeLevel  = args[1].Float;
        var    progressionMan = ProgressionManager.Instance as ProgressionManager;

        if (progressionMan is null)
        {
            Terminal.LogError($"Unable to set ugprades when Progression Manager is not active");
            CloseTerminal();
            return;
        }

        // Takes the first upgrade asset whose name matches exactly, ignoring case. No partial
        // matching is done here, unlike the autocomplete.
        UpgradeInfo upgradeInfo = progressionMan.GetAllUpgradesSO().FirstOrDefault(e => e.name.Equals(upgradeName, IC_COMPARE));

        if (upgradeInfo is null)
        {
            Terminal.LogError($"Unable to find upgrade with a name of \"{upgradeName}\"");
            
            CloseTerminal();
            return;
        }

        // If there is no tracker for this upgrade, add it
        if (!progressionMan.Data.UpgradeData.Any(t => t.id == (int)upgradeInfo.Type))
        {
            // SetUpgradeMaxLevelValue below expects a tracker in UpgradeData whose id equals the
            // upgrade's Type cast to int. Creating it first ensures an upgrade never levelled in
            // this save can still be overridden.
            progressionMan.Data.UpgradeData.Add(new UpgradeInstance(upgradeInfo));
        }
        
        // Update the upgrade no matter what
        progressionMan.SetUpgradeMaxLevelValue(upgradeInfo, upgradeLevel);
        
        // The logged number is read back through GetUpgradeValue after the change, so it shows the
        // resulting value rather than echoing the typed argument.
        Terminal.Log($"Upgrade [{upgradeInfo.name}] value is now {ProgressionManager.Instance.GetUpgradeValue(upgradeInfo)}");
        
        CloseTerminal();
    }

    /// <summary>
    /// Offers every upgrade asset name containing the term, or all of them when the term is blank.
    /// It returns nothing while the progression manager is missing.
    /// </summary>
    public static void SetUpgrade_Autocomplete(string term, List<string> results)
    {
        var progressionMan = ProgressionManager.Instance as ProgressionManager;

        if (progressionMan is null)
        {
            return;
        }
        
        results.AddRange(from v in progressionMan.GetAllUpgradesSO().ToArray()
                         where string.IsNullOrWhiteSpace(term) || v.name.IndexOf(term, IC_COMPARE) >= 0
                         select v.name);
    }
    
    /// <summary>
    /// Keyword accepted as a setting value. It removes that setting's override so the configured
    /// default applies again.
    /// </summary>
    public const  string GAME_MODE_SETTINGS_DEFAULT = "default";
    /// <summary>
    /// Keyword accepted as the single argument of gamemodesetting. ListGameModeSettings compares it
    /// with ==, so only this exact lower-case spelling lists the overrides.
    /// </summary>
    public const  string GAME_MODE_SETTINGS_OVERRIDES = "overrides"; 

    [RegisterCommand("gamemodesetting|gms", Help = "Sets a specific game mode setting value, overriding the current setting", MinArgCount = 0, MaxArgCount = 2, AutocompleteMethod = nameof(SetGameModeSetting_Autocomplete), Hint = "\ngamemodesetting General_CatSounds true       : Sets the value of the Cat Sounds setting to true (actual affect depends on implementation)\ngms General_SmelterRecipeCostMultiplier 0.5  : Sets the value of the Smelter Recipe Cost Multiplier to 0.5 (actual affect depends on implementation)\ngms Player_                                  : Lists the current value of all settings prefixed with 'Player_'\ngms                                          : Lists the current value of all settings\ngms overrides                                : Lists only the overriden values\ngms default                                  : Sets all values to their configured default values\ngms Machines_Drill1DigsPerMinute default     : Sets the value of the Drill Dig Rate value to the default configured value for the setting")]
    public static void SetGameModeSetting(CommandArg[] args)
    {
        // Zero arguments lists all settings. One argument is passed to ListGameModeSettings as a
        // filter, which also covers the overrides keyword. Two arguments set a value.
        if (args.Length == 0)
        {
            ListGameModeSettings();
        }
        else if (args.Length == 1)
        {
            ListGameModeSettings(args[0].String);
        }
        else
        {
            string settingName = args[0].String;
            string settingValue = args[1].String;

            GameModeSetting currentMode = GameModeSetting.instance;

            // A name that belongs to the player settings map is refused here. Those values are
            // changed through a different command.
            if (SettingsMap.settingsRef.Keys.Any(t => t.Name == settingName))
            {
                Terminal.Log($"Unable to change PlayerGameSettings values using this command. Use the [color=#ffd420]settings[/color] command to find the field you wish to change.");
                CloseTerminal();
                return;
            }

            // The setting must exist on the current mode. Both the default-reset path and the type
            // lookup further down depend on FindItem finding it.
            if (currentMode.FindItem(settingName) is null)
            {
                Terminal.Log($"There is no game mode setting named [color=#ffd420]{settingName}[/color]");
                CloseTerminal();
                return;
            }

            // "default" in any letter case clears the override. If no override exists, nothing
            // changes and the command only reports that.
            if (settingValue.Equals(GAME_MODE_SETTINGS_DEFAULT, IC_COMPARE))
            {
                // We need to delete this from the overrides section
                if (SaveState.instance.gameModeSettings.Exists(t => t.definitionName == settingName))
                {
                    // All save entries with this definition name are removed, not just the first
                    // one, so no stale duplicate can survive.
                    SaveState.instance.gameModeSettings.RemoveAll(t => t.definitionName == settingName);

                    // The change is saved and pushed to machines and resources right away, so the
                    // reset takes effect without a reload.
                    ApplyChangesToGameModeSettings();

                    Terminal.Log($"Game mode setting [color={TELEPORT_COLOUR_TERMINAL}]{settingName}[/color] has been set back to its default value (removed from overrides)");
                }
                else
                {
                    Terminal.Log($"Game mode setting [color={TELEPORT_COLOUR_TERMINAL}]{settingName}[/color] is already set to its default value, unable to set a value that doesn't exist in overrides");
                }

                CloseTerminal();

                return;
            }
            
            // The target type comes from the setting item of the same name on the current mode.
            // Convert.ChangeType then parses the text, so "0.5" against a float field is stored as
            // 0.5f and "true" against a bool field as true.
            Type   fieldType        = currentMode.FindItem(settingName).ValueType == EGameModeSettingValueType.Bool ? typeof(bool) : typeof(float);
            // A value that cannot be parsed as the target type makes Convert.ChangeType throw. No
            // override is written in that case, because the list edits come after this line.
            object underlyingObject = Convert.ChangeType(settingValue, fieldType);

            // Removing before adding keeps exactly one override per setting name. Every value is
            // stored as a float, so a bool true is saved as 1 and false as 0 through
            // Convert.ToSingle.
            SaveState.instance.gameModeSettings.RemoveAll(t => t.definitionName == settingName);
            SaveState.instance.gameModeSettings.Add(new SaveState.GameModeSettingSaveInfo { definitionName = settingName, value = Convert.ToSingle(underlyingObject) });
            
            ApplyChangesToGameModeSettings();

            Terminal.Log($"Game mode setting [color={TELEPORT_COLOUR_TERMINAL}]{settingName}[/color] is now set to [color={TELEPORT_COLOUR_TERMINAL}]{settingValue}[/color]");
            
            CloseTerminal();
        }
    }

    public static void SetGameModeSetting_Autocomplete(string term, List<string> results)
    {
        GameModeSetting gameMode = GameModeSetting.instance;

        // The two keywords are always offered first, whatever the term.
        results.Add(GAME_MODE_SETTINGS_OVERRIDES);
        results.Add(GAME_MODE_SETTINGS_DEFAULT);
        // Every setting item of the mode is offered as a setting name, alongside the two
        // keywords.
        results.AddRange(from v in gameMode.Settings
                         where string.IsNullOrWhiteSpace(term) || v.name.IndexOf(term, IC_COMPARE) >= 0
                         select v.name);
    }

    [RegisterCommand("gamemodepreset|gmp", Help = "Applies a game mode preset", MinArgCount = 1, MaxArgCount = 1, AutocompleteMethod = nameof(SetGameModePreset_Autocomplete), Hint = "\nAccepts under the name of the preset object or the display name\ngmp Standard                     : Applies the default preset using its display name\ngmp GamePreset_Easy              : Applies the Easy preset using its asset name")]
    public static void SetGameModePreset(CommandArg[] args)
    {
        // A preset matches on its asset name or its display name, with spaces and underscores
        // treated as equal. The first matching preset wins.
        GameModePreset gameModeToApply = GameModeSetting.instance.Presets.FirstOrDefault(t =>
            CompareObjectName(t.name, args[0].String)
            || CompareObjectName(t.DisplayName, args[0].String));

        if (gameModeToApply is null)
        {
            Terminal.LogError($"Unable to find game mode preset with the search term \"{args[0].String}\"");

            CloseTerminal();
            return;
        }
        
        // Logs the display name both as the raw key and as its translation in the current
        // language.
        Terminal.Log($"Applying game mode preset \"{gameModeToApply.DisplayName}\" (in-game label: [color={TELEPORT_COLOUR_TERMINAL}]{LocalizationManager.Instance.GetTranslation(gameModeToApply.DisplayName)}[/color])");
        // Applies the preset's unique id together with the current save overrides through the flow
        // manager. PlayerPrefs.Save then persists the result.
        FlowManager.instance.SetNewGameCustomSettings(SaveState.instance.gameModeSettings, gameModeToApply.UniqueId, false);
        PlayerPrefs.Save();
    }

    public static void SetGameModePreset_Autocomplete(string term, List<string> results)
    {
        // A preset is offered when the term appears in either its asset name or its display name,
        // but the asset name is always what gets inserted.
        results.AddRange(from v in GameModeSetting.instance.Presets
                         where string.IsNullOrWhiteSpace(term) || v.name.IndexOf(term, IC_COMPARE) >= 0 || v.DisplayName.IndexOf(term, IC_COMPARE) >= 0
                         select v.name);
    }
    
    /// <summary>
    /// Prints one line per game mode setting. An empty term shows all settings, the exact overrides
    /// keyword shows only settings with a save override, and any other term is a case-insensitive
    /// substring filter on the name.
    /// </summary>
    public static void ListGameModeSettings(string searchTerm = "")
    {
        GameModeSetting currentMode = GameModeSetting.instance;

        foreach (GameModeItem info in GameModeSetting.instance.Settings)
        {
            if (searchTerm == GAME_MODE_SETTINGS_OVERRIDES)
            {
                // Only show the override values
                if (!SaveState.instance.gameModeSettings.Exists(t => t.definitionName == info.name))
                {
                    continue;
                }
            }
            else if (!string.IsNullOrWhiteSpace(searchTerm) && info.name.IndexOf(searchTerm, IC_COMPARE) < 0)
            {
                // Continue in case they're searching for a more specific thing
                continue;
            }

            // Overridden settings are tinted yellow and the rest white. The colour is turned into
            // an RGBA hex string for the rich-text color tag.
            bool  hasOverride = SaveState.instance.gameModeSettings.Exists(t => t.definitionName == info.name);
            Color logColour   = hasOverride ? Color.yellow : Color.white;

            // The printed value comes from the mode's GetValue, so it reflects the override when
            // one exists.
            Terminal.Log($"{info.name} = <color=#{ColorUtility.ToHtmlStringRGBA(logColour)}>{currentMode.GetValue(info)}</color>");
        }
        
        CloseTerminal();
    }

    /// <summary>
    /// Settings are saved first, then pushed to machines and resources, so each consumer reads the
    /// updated overrides.
    /// </summary>
    public static void ApplyChangesToGameModeSettings()
    {
        PlayerPrefs.Save();

        GameModeSetting.ApplyModeToMachines();
        GameModeSetting.ApplyModeToResources();
    }

    [RegisterCommand("autosave_speed", Help = "Toggles autosave speed - normal or FAST", MaxArgCount = 1, Hint = "\nautosave_speed           : Toggles between normal autosave (every 60 seconds) and fast (every 3 seconds)\nautosave_speed true      : Turn on Fast Auto Save - rapidly save every 3 seconds\nautosave_speed false     : Turn off Fast Auto Save - save slowly every 60 seconds (or, how some might call it, a minute)")]
    public static void ChangeAutoSaveSpeed(CommandArg[] args)
    {
        if (args.Length == 0)
        {
            // XOR with true flips the flag, so running with no argument alternates between fast
            // and normal.
            SaveState.instance.speedrun ^= true;
        }
        else
        {
            SaveState.instance.speedrun = args[0].Bool;
        }

        // Persisted straight away so the chosen speed survives a restart.
        PlayerPrefs.Save();

        string nowFast = SaveState.instance.speedrun ? "FAST" : "normal";

        Terminal.Log($"Auto save speed is now {nowFast}");

        CloseTerminal();
    }
    
    [RegisterCommand("hud", Help = "Toggle the HUD on and off")]
    public static void ToggleHUD(CommandArg[] a)
    {
        // Acts as one toggle over eight separate hide flags.
        HUDData hudData = ProgressionManager.Instance.Data.HUDData;

        // hideHUD is true only when all eight flags are already hidden. If even one element is
        // visible, the command hides all of them. Only a fully hidden HUD is shown again in full.
        bool hideHUD = hudData.HideInteractionHints &&
                       hudData.HideToolbarUI        &&
                       hudData.HideBatteryUI        &&
                       hudData.HideActiveToolUI     &&
                       hudData.HidePlayerStatusUI   &&
                       hudData.HideSubtitlesUI      &&
                       hudData.HideObjectivesUI     &&
                       hudData.HidePausePromptUI;

        hudData.HideInteractionHints = !hideHUD;
        hudData.HideToolbarUI        = !hideHUD;
        hudData.HideBatteryUI        = !hideHUD;
        hudData.HideActiveToolUI     = !hideHUD;
        hudData.HidePlayerStatusUI   = !hideHUD;
        hudData.HideSubtitlesUI      = !hideHUD;
        hudData.HideObjectivesUI     = !hideHUD;
        hudData.HidePausePromptUI    = !hideHUD;
    }
    
    [RegisterCommand("key_item|ki", Help = "Toggle a Key Item on or off", MinArgCount = 1, MaxArgCount = 2, AutocompleteMethod = nameof(KeyItem_Autocomplete), Hint = "\nTo see list of all available key items use command: <b>list_keyitems</b>\nkey_item CNRY_Key true   : Will toggle CNRY_Key On\nkey_item CNRY_Key false  : Will toggle CNRY_Key Off\nkey_item CNRY_Key        : Will toggle CNRY_Key On if it's currently Off, and Off if it's currently On")]
    public static void KeyItem(CommandArg[] args)
    {
        // Matches key item assets by exact name, ignoring case, after turning spaces into
        // underscores.
        string upgradeName = args[0].String.Replace(" ", "_");
        var    keyItems    = GameData.instance.keyItems.AllContainedSOs;

        KeyItemData item = keyItems.FirstOrDefault(e => e.name.Equals(upgradeName, IC_COMPARE));

        if (item is null)
        {
            Terminal.LogError($"Unable to find key item with a name of \"{upgradeName}\"");

            CloseTerminal();
            return;
        }

        // Placeholder key items are found but refused.
        if (item.isPlaceholder)
        {
            Terminal.LogError($"Unable to find key item with a name of \"{upgradeName}\". It is of type Placeholder, which is intended useless.");

            CloseTerminal();
            return;
        }

        bool currentStatus = ProgressionManager.Instance.IsKeyItemActivated(item);
        // With only the name given, the item's current state is inverted. A second argument is
        // read as a bool and sets the state directly.
        bool targetStatus = (args.Length == 1) ? !currentStatus : args[1].Bool;

        if (targetStatus)
        {
            ProgressionManager.Instance.MarkItemAsActivated(item, true);
        }
        else
        {
            ProgressionManager.Instance.MarkItemAsActivated(item, false);
        }

        // The printed key is the name localisation key joined to the item index with an
        // underscore. The quoted text beside it is that key's translation.
        string key = $"{item.nameLocKey}_{item.index}";
        string text = LocalizationManager.Instance.GetTranslation(item.nameLocKey);

        Terminal.Log($"Key Item \"[color=#ffd420]{key}[/color]\"(\"{text}\") is now {(targetStatus ? "[color=green]ON[/color]" : "[color=red]OFF[/color]")}.");

        CloseTerminal();
    }
    
    public static void KeyItem_Autocomplete(string term, List<string> results)
    {
        results.AddRange(from v in GameData.instance.keyItems.AllContainedSOs
                         where string.IsNullOrWhiteSpace(term) || v.name.IndexOf(term, IC_COMPARE) >= 0
                         select v.name);
    }
    
    [RegisterCommand("cs", Help = "Print the current build's changeset")]
    public static void PrintChangeset(CommandArg[] a)
    {
        // Prints the application version string under the changeset label.
        Terminal.Log($"Changeset #: {Application.version}");

        CloseTerminal();
    }

    /// <summary>
    /// Maps an extra locale code to the value handed to the platform language call. setlang
    /// consults it only after all built-in names fail, and only when the localisation manager also
    /// lists the locale as available.
    /// </summary>
    public static readonly Dictionary<string, string> _customLanguageCodes = new Dictionary<string, string>();
    
    [RegisterCommand("setlang|l",
        Help = "Set the current game language",
        MinArgCount = 0,
        MaxArgCount = 1,
        AutocompleteMethod = nameof(SetLanguage_Autocomplete),
        Hint = "\nsetlang                    : Will set the language to English (en)\nsetlang english            : Will set the language to English (en)\nsetlang fr                 : Will set the language to French (fr)\nsetlang tc                 : Will set the language to Traditional Chinese (zh-TW)")]
    public static void SetLanguage(CommandArg[] args)
    {    
        // No argument resets to English.
        if (args.Length == 0)
        {
            LocalizationManager.Instance.LanguageSetting = "en";
            // Each branch sets LanguageSetting and then calls GetTranslation with no key. The
            // existing comment says that call makes the displayed text refresh.
            LocalizationManager.Instance.GetTranslation(); // Hack to refresh the localisation rendering
            Terminal.Log($"Language has been set to [color={TELEPORT_COLOUR_TERMINAL}]English[/color]");
        
            CloseTerminal();
            return;
        }

        // Spaces become underscores before matching. CompareObjectName normalises both sides the
        // same way, so "chinese simplified" and "chinese_simplified" both reach the zh-CN branch.
        string locale = args[0].String.Replace(" ", "_");

        // Each branch accepts a set of aliases compared exactly, ignoring case. For example
        // "Deutsch", "de" and "GERMAN" all select "de".
        if (CompareObjectName("fr", locale) || CompareObjectName("french", locale))
        {
            LocalizationManager.Instance.LanguageSetting = "fr";
            LocalizationManager.Instance.GetTranslation(); // Hack to refresh the localisation rendering
            Terminal.Log($"Language has been set to [color={TELEPORT_COLOUR_TERMINAL}]French[/color]");
        }
        else if (CompareObjectName("sv", locale) || CompareObjectName("swedish", locale))
        {
            LocalizationManager.Instance.LanguageSetting = "sv";
            LocalizationManager.Instance.GetTranslation(); // Hack to refresh the localisation rendering
            Terminal.Log($"Language has been set to [color={TELEPORT_COLOUR_TERMINAL}]Swedish[/color]");
        }
        else if (CompareObjectName("de", locale) || CompareObjectName("german", locale) || CompareObjectName("deutsch", locale))
        {
            LocalizationManager.Instance.LanguageSetting = "de";
            LocalizationManager.Instance.GetTranslation(); // Hack to refresh the localisation rendering
            Terminal.Log($"Language has been set to [color={TELEPORT_COLOUR_TERMINAL}]German[/color]");
        }
        else if (CompareObjectName("ja", locale) || CompareObjectName("japanese", locale))
        {
            LocalizationManager.Instance.LanguageSetting = "ja";
            LocalizationManager.Instance.GetTranslation(); // Hack to refresh the localisation rendering
            Terminal.Log($"Language has been set to [color={TELEPORT_COLOUR_TERMINAL}]Japanese[/color]");
        }
        else if (CompareObjectName("zh_CN", locale) || CompareObjectName("zh-CN", locale) || CompareObjectName("sc", locale) || CompareObjectName("chinese_simplified", locale) || CompareObjectName("chinese simplified", locale) || CompareObjectName("simplified chinese", locale))
        {
            LocalizationManager.Instance.LanguageSetting = "zh-CN";
            LocalizationManager.Instance.GetTranslation(); // Hack to refresh the localisation rendering
            Terminal.Log($"Language has been set to [color={TELEPORT_COLOUR_TERMINAL}]Simplified Chinese[/color]");
        }
        else if (CompareObjectName("zh_TW", locale) || CompareObjectName("zh-TW", locale) || CompareObjectName("tc", locale) || CompareObjectName("chinese_traditional", locale) || CompareObjectName("chinese traditional", locale) || CompareObjectName("traditional chinese", locale))
        {
            LocalizationManager.Instance.LanguageSetting = "zh-TW";
            LocalizationManager.Instance.GetTranslation(); // Hack to refresh the localisation rendering
            Terminal.Log($"Language has been set to [color={TELEPORT_COLOUR_TERMINAL}]Traditional Chinese[/color]");
        }    
        else if (CompareObjectName("it", locale) || CompareObjectName("italian", locale))
        {
            LocalizationManager.Instance.LanguageSetting = "it";
            LocalizationManager.Instance.GetTranslation(); // Hack to refresh the localisation rendering
            Terminal.Log($"Language has been set to [color={TELEPORT_COLOUR_TERMINAL}]Italian[/color]");
        }
        else if (CompareObjectName("es", locale) || CompareObjectName("spanish", locale) || CompareObjectName("espanol", locale) || CompareObjectName("español", locale))
        {
            LocalizationManager.Instance.LanguageSetting = "es";
            LocalizationManager.Instance.GetTranslation(); // Hack to refresh the localisation rendering
            Terminal.Log($"Language has been set to [color={TELEPORT_COLOUR_TERMINAL}]Spanish[/color]");
        }
        else if (CompareObjectName("en", locale) || CompareObjectName("english", locale))
        {
            LocalizationManager.Instance.LanguageSetting = "en";
            LocalizationManager.Instance.GetTranslation(); // Hack to refresh the localisation rendering
            Terminal.Log($"Language has been set to [color={TELEPORT_COLOUR_TERMINAL}]English[/color]");
        }
        else if (_customLanguageCodes.ContainsKey(locale))
        {
            if (LocalizationManager.Instance.AvailbaleLanguageLocalizations.Contains(locale))
            {
                // The platform language is set to the mapped value before the game's own setting,
                // which uses the raw locale code.
                SteamPlatform.SetLanguage(_customLanguageCodes[locale]);
                LocalizationManager.Instance.LanguageSetting = locale;
                LocalizationManager.Instance.GetTranslation(); // Hack to refresh the localisation rendering
                Terminal.Log($"Language has been set to {locale}");
            }
            else
            {
                Terminal.Log($"[color=#ffd420]Unable to select {locale} since it's not available[/color]");
            }
        }
        else
        {
            Terminal.Log($"[color=#ffd420]Unable to select the language [color=#ffd420]{locale}[/color]. If you believe it should be implemented, please reach out with a report on the [color=#9ADCFF]https://steamcommunity.com/app/YOUR_APP_ID/discussions/[/color] so we'll email the publishers.[/color]");    
        }

        CloseTerminal();
    }

    public static void SetLanguage_Autocomplete(string term, List<string> results)
    {
        // Returns the same fixed list of codes whatever has been typed.
        results.AddRange(new[] { "en", "level_editor", "fr", "zh-CN", "tc", "es", "it", "de", "sv", "ja" });
    }
    
    [RegisterCommand("search|find|/", Help = "Searches all the game databases for the given term", Hint = "\nfind ore                 : Search the game for anything containing \"ore\" in its information\nfind iron ore            : Search the game for anything containing BOTH \"iron\" and \"ore\" in its information")]
    public static void Search(CommandArg[] args)
    {        
        GameData gameData = GameData.instance;

        // Each argument is one term, with any inner spaces turned into underscores. A hit must
        // contain every term.
        List<string> searchTerms = args.Select(a => a.String.Replace(" ", "_")).ToList();
        string       output      = "";
        
        // Each content database is searched in turn into the same output string. The last lambda
        // supplies extra text per asset type (stats, costs, indices) that the terms may also
        // match.
        FindTermInAssets(gameData.resources.AllContainedSOs, "Resource", TELEPORT_COLOUR_TERMINAL, ref output, searchTerms, item => $"Harvest Layer: {((ResourceInfo)item).harvestLayer}, Structure Health: {item.structureHealth}");
        FindTermInAssets(gameData.unlocks.AllContainedSOs, "Unlock", TELEPORT_COLOUR_PLAYER, ref output, searchTerms, item => $"Costs {item.unlockCost} {item.resourceType.name}");
        FindTermInAssets(gameData.upgrades.AllContainedSOs, "Upgrade", TELEPORT_COLOUR_DEBUG, ref output, searchTerms, item => $"Cost Increment {item.CostIncrement} {item.ResourceType.name}, Max Level {item.MaxLevelValue}, Level Increment {item.LevelIncrement}");

        FindTermInAssets(gameData.keyItems.AllContainedSOs, "Key Item", TELEPORT_COLOUR_PLAYER, ref output, searchTerms, item => $"Index: {item.index}");

        FindTermInAssets(gameData.databankEntries.AllContainedSOs, "Databank Entry", TELEPORT_COLOUR_PLAYER, ref output, searchTerms, item => $"Text: {ItemLocalizationData.GetNameFor(item.name).GetLocalizedString()}");

        NarrativeEntryData[] allNarratives = gameData.narrativeEntries.AllContainedSOs.ToArray();
        
        // Counts how many scene objects, including inactive ones, reference each narrative entry.
        // The count is shown in the narrative result line and is searchable too, so a term like "0
        // times" can match.
        Dictionary<NarrativeEntryData, int> DEBUG_ALLOCATED_COUNT = new Dictionary<NarrativeEntryData, int>();
        foreach (NarrativeObject narrativeObject in UnityEngine.Object.FindObjectsOfType<NarrativeObject>(true))
        {
            NarrativeEntryData so = narrativeObject._narrativeEntryData;
            
            // TryAdd inserts zero only for the first sighting, so the increment that follows gives
            // one for the first object, two for the second, and so on.
            DEBUG_ALLOCATED_COUNT.TryAdd(so, 0);
            DEBUG_ALLOCATED_COUNT[so] = DEBUG_ALLOCATED_COUNT[so] + 1;
        }

        FindTermInAssets(allNarratives, "Narrative Entry", TELEPORT_COLOUR_PLAYER, ref output, searchTerms, item => $"Used (In-World Instances) {(!DEBUG_ALLOCATED_COUNT.TryGetValue(item, out int used) ? 0 : used)} times");
        
        // With the terminal closed, the results are logged normally. With it open, the buffer is
        // cleared and the command line re-issued, so the results replace the previous console
        // contents.
        if (Terminal.IsClosed)
        {
            Terminal.Log($"<b>Search results for:\n{string.Join(' ', args.Select(c => c.String))}</b>\n");
            Terminal.Log(output.Length == 0 ? $"<i>No results found</i>" : $"{output}Probably displayed the first few results, console has a max limit of displayable characters.");
        }
        else
        {
            Terminal.Buffer.Clear();
            Terminal.IssueCommand(GetCommandString());
            Terminal.Buffer.HandleLog($"<b>Search results for:\n{string.Join(' ', args.Select(c => c.String))}</b>\n");
            Terminal.Buffer.HandleLog(output.Length == 0 ? $"<i>No results found</i>" : $"{output}Probably displayed the first few results, console has a max limit of displayable characters.", LogType.Log);
        }
    }
    
    /// <summary>
    /// An asset matches when every term is a case-insensitive substring of the same field: its
    /// name, its localisation key, or the extra text from additionalMatcher. Terms split across
    /// fields do not combine. For example, "iron" in the name and "ore" only in the key is no
    /// match.
    /// </summary>
    public static void FindTermInAssets<T>(IList<T> objects, string label, string colour, ref string output, List<string> searchTerms, Func<T, string> additionalMatcher) where T : UniqueIdScriptableObject
    {
        // The set holds each asset once even if several fields would match, and the continue
        // statements skip the costlier checks after the first hit.
        HashSet<T> matches = new HashSet<T>();
        foreach (T obj in objects)
        {
            if (searchTerms.All(term => CompareObjectName(obj.name, term, true)))
            {
                matches.Add(obj);
                continue;
            }
            
            if (searchTerms.All(term => CompareObjectName(ItemLocalizationData.GetNameFor(obj.name).key, term, true)))
            {
                matches.Add(obj);
                continue;
            }

            if (searchTerms.All(term => CompareObjectName(additionalMatcher(obj), term, true)))
            {
                matches.Add(obj);
            }
        }

        // Databases with no hits add nothing, not even a header.
        if (matches.Count == 0)
        {
            return;
        }

        // The header carries the label pluralised with "s" and the match count, for example
        // "Resources (3):".
        output += $"\n<b>{label}s ({matches.Count}):</b>\n";
        
        foreach (T match in matches)
        {
            // This section is mostly to cover anything weird in certain ScriptableObjects that have their own naming
            string type = match switch
            {
                Unlock   _ => "Unlock",
                ResourceInfo _ => "Resource",
                _          => label
            };

            output += $"[color={colour}]{type} '{match.name}' (ID: {match.UniqueId})[/color]\n";
        }
    }
    
    /// <summary>
    /// Colour strings placed into [color=...] terminal markup by the search results, teleport and
    /// multiplayer messages.
    /// </summary>
    public const string TELEPORT_COLOUR_TERMINAL = "#FBBE15";
    public const string TELEPORT_COLOUR_PLAYER = "#81C4DE";
    public const string TELEPORT_COLOUR_DEBUG = "#1DB01A";
    
    [RegisterCommand("teleport|tp", Help = "Respawn or Teleport to a specific point", AutocompleteMethod = nameof(Teleport_Autocomplete), Hint = "\ntp                 : Respawn to the closest respawn point in-world, like from the menu\ntp xray            : Teleport to a Production Terminal\ntp debug_name      : Teleport to a Debug position set by designers\ntp 10,5,25         : Teleport to specific coordinates\ntp player_name     : When in a Multiplayer game, teleport to the player by name\ntp host            : When in a Multiplayer game, teleport to the host player\ntp 1               : When in a Multiplayer game, teleport to the player by index")]
    public static void Teleport(CommandArg[] args)
    {
        // With no argument, the player respawns at the usual point and nothing is moved.
        if (args.Length == 0)
        {
            ProgressionManager.Instance.Respawn();
            CloseTerminal();
            return;
        }
        
        // Every teleport path below works by moving this spawn-location object and then calling
        // Respawn. It is the first such object Unity returns.
        PlayerSpawnLocationData spawnData = UnityEngine.Object.FindObjectOfType<PlayerSpawnLocationData>();

        string label = "?";
        // This branch runs only for the literal word XRAY, so the search below always becomes
        // Production_Terminal.
        if (args[0].String.Equals("XRAY", IC_COMPARE))
        {
            // Try find an XRay by the shortname
            TeleporterPadVisuals[] toolPipTeleporters = UnityEngine.Object.FindObjectsOfType<TeleporterPadVisuals>();

            string search = args[0].String.Replace(" ", "_");

            if (search.Equals("XRAY", IC_COMPARE))
            {
                // The search is by the generic command and not the pip's name. 
                search = "Production_Terminal";
            }
            
            // The loop does not break, so if several pads share the name, the last one found sets
            // the position. That position is 2 units above the pad, plus 2 more at the end of the
            // method.
            foreach (TeleporterPadVisuals toolPipTeleporter in toolPipTeleporters)
            {
                if (CompareObjectName(toolPipTeleporter.gameObject.name, search))
                {
                    label = toolPipTeleporter.gameObject.name;
                    spawnData.transform.position = toolPipTeleporter.transform.position + new Vector3(0, 2, 0);
                }
            }
        }
        else if (Regex.Match(args[0].String, @"[0-9-.]+[ ,]+[0-9-.]+[ ,]+[0-9-.]+").Success)
        {
            Vector3 point = args[0].Vector3;
            
            // Attempt to get a raycast from the point they want to teleport to
            Ray ray = new Ray(new Vector3(point.x, World.ins.bounds.max.y, point.z), Vector3.down);
            // Casts straight down from the top of the world bounds for up to 1200 units. Triggers
            // and the ConnectIgnoreRaycast layer are skipped, so the ray stops at solid geometry
            // below the requested x and z.
            var doesHit = Physics.Raycast(ray, out RaycastHit hit, 1200f, ~(1 << LayerMask.NameToLayer("ConnectIgnoreRaycast")), QueryTriggerInteraction.Ignore);
            
            if (doesHit)
            {
                // If the ray lands on an object carrying a spawn location, the player snaps to
                // that spawn point instead. Otherwise the typed point is used, raised by 2 here
                // and by 2 again at the end, so "tp 10,5,25" lands at y 9.
                if (hit.transform.TryGetComponentRecursive(out PlayerSpawnLocationData playerSpawnComponent))
                {
                    label = playerSpawnComponent.gameObject.name;
                    spawnData.transform.position = playerSpawnComponent.transform.position;
                }
                else
                {
                    label = "point";
                    spawnData.transform.position = point + new Vector3(0, 2, 0);
                }
            }
            else
            {
                label = "point";
                spawnData.transform.position = point + new Vector3(0, 2, 0);
            }
        }
        else
        {
            // Player names are tried only in multiplayer. Spawn point names are still the fallback
            // when no player matched.
            bool isMultiplayerGame = !PersistentDataManager.SessionIsSinglePlayer();

            // Possibly handle the "TP {PLAYER NAME}" in multiplayer games
            if (isMultiplayerGame)
            {
                // "host" (any case) selects the hosting player, independent of names and ids.
                bool isHostSearch = CompareObjectName("host", args[0].String);

                // If networking is active, and teleporting to a network player
                foreach (NetworkedPlayer netPlayer in NetworkingManager.Singleton.PlayerCache.Values)
                {
                    NetworkedThirdPerson core = netPlayer.display;

                    if (core is null)
                    {
                        continue;
                    }

                    // Note: We're comparing to the controller element identifier to determine the joystickID
                    bool isMatchingName  = CompareObjectName(core.displayNameRaw, args[0].String, true);
                    // A player matches by substring of the display name, by netId equal to an
                    // integer argument, or by being host. The first match in cache order wins.
                    bool isMatchingIndex = args[0].IsInt && netPlayer.netId == args[0].Int;

                    if (isMatchingName || isMatchingIndex || (isHostSearch && netPlayer.isHost))
                    {
                        label = core.displayNameRaw;
                        // The player's position is lowered by 1 here and raised by 2 at the end,
                        // leaving the teleport 1 unit above the target player.
                        spawnData.transform.position = core.transform.position + new Vector3(0, -1, 0);
                        break;
                    }
                }
            }

            // Spawn points are searched when single player, or when no multiplayer player matched,
            // because the label is still "?".
            if (!(isMultiplayerGame && label != "?"))
            {
                PlayerSpawnLocationData[] allData = UnityEngine.Object.FindObjectsOfType<PlayerSpawnLocationData>();

                // Loop through all the teleports until we don't find one that matches
                foreach (PlayerSpawnLocationData data in allData)
                {
                    // Spawn names are compared exactly, with underscores and spaces treated as
                    // equal, and the first match wins.
                    string search = args[0].String.Replace(" ", "_");

                    if (CompareObjectName(data.name, search))
                    {
                        label = data.name;
                        spawnData.transform.position = data.transform.position;
                        break;
                    }
                }

                if (label == "?")
                {
                    Terminal.Log($"<color=#ffd420>Unable to find a Teleport point that matches \"{string.Join(" ", args.Select(c => c.String))}\" </color>");

                    CloseTerminal();
                    return;
                }
            }
        }
        
        // Do not want to teleport into the ground
        spawnData.transform.position += new Vector3(0, 2, 0);
        
        // Respawn places the player at the moved spawn object.
        ProgressionManager.Instance.Respawn();
        
        Terminal.Log($"<b>Teleported rocketeer(s) to \"[color=yellow]{label}[/color]\"</b>");

        CloseTerminal();
    }

    /// <summary>
    /// Gathers every teleport target the console knows about: spawn point names, then player names
    /// in multiplayer, then a fixed list of debug names, then the XRAY and Production_Terminal
    /// keywords. A null or blank term accepts everything except where noted.
    /// </summary>
    public static void Teleport_Autocomplete(string term, List<string> results)
    {
        PlayerSpawnLocationData[] allTeleports = UnityEngine.Object.FindObjectsOfType<PlayerSpawnLocationData>();

        foreach (PlayerSpawnLocationData respawnLocation in allTeleports)
        {
            if (string.IsNullOrWhiteSpace(term) || respawnLocation.name.IndexOf(term, IC_COMPARE) >= 0)
            {
                results.Add(respawnLocation.name);
            }
        }
        
        if (!PersistentDataManager.SessionIsSinglePlayer())
        {
            // HOST is offered only when the term fits "HOST" and at least one player name also
            // matched the term.
            bool hasHostMatch = string.IsNullOrWhiteSpace(term) || "HOST".IndexOf(term, IC_COMPARE) >= 0; 
            bool hasMatch = false;
            
            // If networking is active, and teleporting to a network player
            foreach (NetworkedPlayer netPlayer in NetworkingManager.Singleton.PlayerCache.Values)
            {
                NetworkedThirdPerson core = netPlayer.display;

                if (core is null)
                {
                    continue;
                }
                
                if (string.IsNullOrWhiteSpace(term) || core.displayNameRaw.IndexOf(term, IC_COMPARE) >= 0)
                {
                    results.Add(core.displayNameRaw);
                    hasMatch = true;
                }
            }

            if (hasHostMatch && hasMatch)
            {
                results.Add("HOST");
            }
        }

        string[] debugPositions = new[]
        {
            "mining start",
            "pre neighborhood terminal",
            "home start",
            "hole start 1",
            "hole 1 finish start 2",
            "hole 2 finish start 3",
            "hole 4 finish start 6",
            "post neighborhood boss terminal",
            "start of "
        };

        foreach (string debugPosition in debugPositions)
        {
            if (string.IsNullOrWhiteSpace(term) || debugPosition.IndexOf(term, IC_COMPARE) >= 0)
            {
                results.Add(debugPosition);
            }
        }
        
        // These two keywords are appended whatever the term is.
        results.Add("XRAY");
        results.Add("Production_Terminal");
    }
    
    [RegisterCommand("tplist|list_teleport", Help = "List all available teleport targets")]
    public static void TeleportList(CommandArg[] a)
    {
        List<string> targets = new List<string>();
        // Passing null makes every blank-term check true, so the full autocomplete list is
        // printed.
        Teleport_Autocomplete(null, targets);

        foreach (string target in targets)
        {
            Terminal.Log(target);
        }
        
        CloseTerminal();
    }

    [RegisterCommand("copylog|logcopy|lc", Help = "Make a copy of the Player.log file")]
    public static void MakeLogCopy(CommandArg[] a)
    {    
        // Make copy
        string filePath = $"{Application.persistentDataPath}{Path.DirectorySeparatorChar}Player-copy.log";
        // Copies the live console log over any earlier Player-copy.log in the persistent data
        // folder, then opens that folder with the copy selected.
        File.Copy($"{Application.consoleLogPath}", filePath, true);

        OpenSaveFolderForSelectedFile(filePath);
    }
    
    [RegisterCommand("openlog|logopen|lo", Help = "Open the log folder")]
    public static void OpenLogFolder(CommandArg[] a)
    {
        string filePath = $"{Application.persistentDataPath}{Path.DirectorySeparatorChar}Player-copy.log";
        // If DiscoverFileCanAccessFolder returns null, the folder of the Player-copy.log path is
        // opened instead.
        OpenSaveFolderForSelectedFile(DiscoverFileCanAccessFolder($"{Application.consoleLogPath}") ?? filePath);
    }

    [RegisterCommand("opensave|saveopen|os", Help = "Open the save files folder")]
    public static void OpenSaveFolder(CommandArg[] a)
    {
        string filePath = $"{Application.persistentDataPath}{Path.DirectorySeparatorChar}Player-copy.log";
        // Uses the same fallback to the Player-copy.log path when the save path cannot be
        // resolved.
        OpenSaveFolderForSelectedFile(DiscoverFileCanAccessFolder(GetPlayerSavePath()) ?? filePath);
    }
    
    [RegisterCommand("song_skip|ss", Help = "Skip to the next random song in the current playlist")]
    public static void NextSong(CommandArg[] a)
    {
        // Calls start on the music event instance held by the music manager.
        MusicManager.instance.musicEvent.start();
        CloseTerminal();
    }
    
    [RegisterCommand("audio_event|ae", Help = "Play an FMOD event path directly", MinArgCount = 1, MaxArgCount = 1, Hint = "\naudio_event \"event:/SFX/Machine SFX/Power Loss\"         : Will play the fmod event")]
    public static void PlayAudioEvent(CommandArg[] args)
    {
        // Convert to the true path, PLAY_SFX_EVENT expects a path without this prefix
        string sound = args[0].String.Replace("event:/", "");
        
        Terminal.Log($"Playing event named '{sound}'");

        NetworkNotificationManager.PlaySound(sound);

        CloseTerminal();
    }

    [RegisterCommand("playback|vo", Help = "Play a voice over line by ID (Narrative Entry Data or VO Key)", MinArgCount = 1, MaxArgCount = 1, AutocompleteMethod = nameof(PlayVoiceOver_Autocomplete), Hint = "\nTo see list of all available resourves use command: <b>LIST_NARRATIVE</b>\nvo 02_Info_ActivateBlastDrill_1      : Will play the VO associated with 02_Info_ActivateBlastDrill_1")]
    public static void PlayVoiceOver(CommandArg[] args)
    {
        // The argument is first matched exactly, ignoring case, against narrative entry asset
        // names.
        NarrativeEntryData narrativeEntryData = GameData.instance.narrativeEntries.AllContainedSOs.FirstOrDefault(narrative => narrative.name.Equals(args[0].String, IC_COMPARE));
        
        if (narrativeEntryData is not null)
        {
            // The dialogue event is fetched once to test validity and fetched again to start it,
            // so the instance that plays is the second one.
            bool hasAudioClip = VOPlaybackManager.instance.GetDialogueEventInstance(narrativeEntryData._switchID, NarrativeEntryData.Speaker.Default, out float fullAudioPath).isValid();

            if (hasAudioClip)
            {
                VOPlaybackManager.instance.GetDialogueEventInstance(narrativeEntryData._switchID, NarrativeEntryData.Speaker.Default, out fullAudioPath).start();
                Terminal.Log($"Playing \"{narrativeEntryData._switchID}\" with \"{LocalizationManager.Instance.GetTranslation(narrativeEntryData._switchID)}\"");
            } 
            else
            {
                Terminal.LogError($"Holder \"{args[0].String}\" was found, but it is missing a VO clip");    
            }
        } 
        else
        {
            // Also can use single event name
            EventReference @event = VOPlaybackManager.instance.GetLinkedOnFlagTriggerWithKey(args[0].String.Trim().ToLowerInvariant());
            
            if (!string.IsNullOrWhiteSpace(@event.Path))
            {
                AudioManager.TryPlayOneShot(@event);
                Terminal.Log($"Playing VO 2D one-shot VO event \"{args[0].String}\" with GUID \"{@event.Path}\"");
            }
            else
            {
                Terminal.LogError($"Holder \"{args[0].String}\" was found, but it does not have an audio clip, text, nor a VO event that can be played with that guid. Possibly not a VO bit. Try \"audio_vo\" or \"find/search\" commands to see the results");
            }
        }

        CloseTerminal();
    }
    
    public static void PlayVoiceOver_Autocomplete(string term, List<string> results)
    {
        results.AddRange(from data in GameData.instance.narrativeEntries.AllContainedSOs
                         where string.IsNullOrWhiteSpace(term) || data.name.IndexOf(term, IC_COMPARE) >= 0
                         select data.name);
    }

    [RegisterCommand("audio_vo", Help = "Set the Placeholder Text audio cheat", MinArgCount = 1, MaxArgCount = 1, AutocompleteMethod = nameof(PlayVoiceOver_Autocomplete), Hint = "\naudio_vo true      : Sounds will play their associated placeholder text lines\naudio_vo false     : Sounds will NOT play their associated placeholder text lines")]
    public static void ToggleAudioPlaceholderVoice(CommandArg[] args)
    {
        // A required bool argument sets the placeholder flag directly. The message reads the flag
        // back after setting it.
        ProgressionManager.Instance.Data.PlaceholdersEnabled = args[0].Bool;
        
        Terminal.Log($"Placeholder text dialogue has been turned {(ProgressionManager.Instance.Data.PlaceholdersEnabled ? "on" : "off")}");

        CloseTerminal();
    }

    /// <summary>
    /// Keyword for the add command that selects every resource asset instead of one.
    /// </summary>
    public const string ADD_ALL = "all";

    [RegisterCommand("add|addres|add_resource", Help = "Add resources by ID, Name, or Bundle Name ('bb' etc.). Pass 'true' to also add to toolbar.", MinArgCount = 1, MaxArgCount = 3, AutocompleteMethod = nameof(Add_AutoComplete), Hint = "\nTo see list of all available resources use command: <b>LIST_RESOURCES</b>\nadd HCD_Cube                   : Will add the item HCD_Cube (Sparks) - to the player's inventory\nadd BB_Floor_Concrete_1x1 50   : Will add 50 BB_Floor_Concrete_1x1 items to the player inventory\nadd BB_Floor_Concrete_1x1      : Will add max stack amount of BB_Floor_Concrete_1x1 items to the player inventory\nadd BB_Floor_Concrete_1x1 true : Will add BB_Floor_Concrete_1x1 items to the player inventory and assign to first free slot in toolbar\nadd 7 1                        : Will add 1 item id 7 - Assembler - to the player inventory\nadd all belt                   : Will add max stack amount of resources containing 'belt' in their name to the player inventory")]
    public static void Add(CommandArg[] args)
    {
        var inventory = Player.instance.networkedPlayer.serverInventory;
        List<ResourceInfo> gameResourceSOs;

        // With "all", the whole resource database is the candidate list. Otherwise a single lookup
        // by lower-cased id or name gives one or zero candidates.
        if (CompareObjectName(ADD_ALL, args[0].String.Replace(" ", "_")))
        {
            gameResourceSOs = GameData.instance.resources.AllContainedSOs;
        }
        else
        {
            // Find the resource
            ResourceInfo itemSO = ResourceInfo.GetResourceInfoFromAnyMatcher(args[0].String.Replace(" ", "_").ToLowerInvariant());
            gameResourceSOs = itemSO == null ? new List<ResourceInfo>() : new List<ResourceInfo> { itemSO };
        }

        if (gameResourceSOs.Count == 0)
        {
            Terminal.LogError($"Unable to find resource(s) for search value {args[0].String}");

            CloseTerminal();
            return;
        }

        foreach (ResourceInfo itemSO in gameResourceSOs)
        {
            // Candidates that are not inventory-category or not packable are skipped silently.
            // This matters mostly for "all", where many assets fail this test.
            if (!itemSO.isCategoryInventory || !itemSO.isPackable)
            {
                // Something is wrong with this item, it's most likely not a valid resource
                continue;
            }
            
            // Set the amount if provided, otherwise just use the max stack
            CommandArg intArg = args.Skip(1).FirstOrDefault(e => e.IsInt);
            int        resourceItemAmount = intArg is not null ? intArg.Int : itemSO.maxItemStack;

            // The third argument tells AddResource whether the item has a hidden slot. The result
            // splits into the amount added and the amount left over.
            var (added, leftOver) = inventory.AddResource(itemSO, resourceItemAmount, inventory.HasHiddenResourceSlot(itemSO));

            if (added > 0)
            {
                Terminal.Log($"Added {added} of {itemSO.name} (Total: {inventory.GetResourceAmount(itemSO.UniqueId)}) to Inventory. Was capped at max stack {itemSO.maxItemStack}");
                // Any later argument equal to "true" also puts the item into the first free
                // toolbar slot, but only when something was added.
                if (args.Skip(1).Any(e => e.String.Equals("true", IC_COMPARE)))
                    Player.instance.toolbar.AttachToolAtFirstFreeSlot(itemSO);
            }
            else
            {
                // A failure is told apart by whether the stack sits inside a slot, and then by
                // whether a free slot index exists. -1 means no slot of that type is free.
                if (inventory.IsStackInsideSlot(itemSO))
                {
                    Terminal.LogError($"ResourceInfo {itemSO.name} never actually went into your inventory, it needs to be removed from its parent group's 'Stacked resources' section, and probably shouldn't be packable.");
                }
                else
                {
                    Terminal.LogError($"Failed to add {itemSO.name} to Inventory. {(inventory.GetFreeSlotIndex(itemSO.UniqueId) == -1 ? $"There is no available slot for {itemSO.name} type" : $"Unable to add {leftOver} more for unknown reason")}");
                }
            }
        }

        CloseTerminal();
    }

    /// <summary>
    /// Offers inventory-category resource names whose asset name, localisation key or localised
    /// display name contains the term.
    /// </summary>
    public static void Add_AutoComplete(string term, List<string> results) => results.AddRange(from resource in GameData.instance.resources.AllContainedSOs where resource.isCategoryInventory where string.IsNullOrWhiteSpace(term) || CompareObjectName(resource.name, term, true) || CompareObjectName(ItemLocalizationData.GetNameFor(resource.name).key, term, true) || CompareObjectName(ItemLocalizationData.GetNameFor(resource.name).GetLocalizedString(), term, true) select resource.name);
    
    /// <summary>
    /// Has two modes. With searchSubstring, it is a case-insensitive containment test on the raw
    /// strings with no space handling. Without it, both sides have spaces turned into underscores
    /// and must be equal ignoring case, so "Defend The Nexus" equals "defend_the_nexus".
    /// </summary>
    public static bool CompareObjectName(string name, string searchQuery, bool searchSubstring = false)
    {
        if (searchSubstring)
        {
            return name.IndexOf(searchQuery, IC_COMPARE) >= 0;
        }
        
        return string.Equals(name.Replace(" ", "_"), searchQuery.Replace(" ", "_"), IC_COMPARE);
    }

    [RegisterCommand("clear_inventory|ic", Help = "Clear the player inventory entirely")]
    public static void ClearInventory(CommandArg[] a)
    {
        Player.instance.networkedPlayer.serverInventory.RemoveAll();
        
        CloseTerminal();
    }
    
    [RegisterCommand("fill_inventory|if", Help = "Fill the player inventory with full stacks of everything. Also turns on the No Encumbrance cheat!")]
    public static void FillInventory(CommandArg[] a)
    {
        // Turn on No Encumbrance
        Player.instance.networkedPlayer.serverInventory._disableResourceBulk = true;
        
        var inventory = Player.instance.networkedPlayer.serverInventory;

        var addedTotal = 0;

        //Turn it off and on again so that it adds them in the order you want/expect because
        // the Core device toolbar slots stack on top of the main inventory due to numbers/spacing
        InventoryUI.instance?.gameObject.SetActive(false);
        InventoryUI.instance?.gameObject.SetActive(true);
        
        var gameResources = GameData.instance;
        // The lookup tables must be populated before the handmade index table below is read.
        gameResources.PopulateAllResourceInfoDictionary();

        var handmadeIndexTable = gameResources.resources._handmadeItemsIndexTable;
        var gameResourcesSO = GameData.instance.resources;
        // The handmade index table is read at every index up to the database count. A non-null
        // entry replaces the asset at the same position, so the table must be at least as long as
        // the database.
        for (int i = 0; i < gameResourcesSO.AllContainedSOs.Count; i++)
        {
            // If the current item has indexed in playservices then that item, else use SO index
            var resourceInfo = handmadeIndexTable[i] ?? gameResourcesSO.AllContainedSOs[i];

            if (!resourceInfo.isCategoryInventory || !resourceInfo.isPackable)
            {
                //Skip over any resources that are not valid or don't belong to the player inventory/toolbar
                continue;
            }
            
            int addAmount = resourceInfo.maxItemStack;

            // Each valid item gets one max stack. Items that add nothing, for example because no
            // slot is free, do not count toward the total.
            var (added, _) = inventory.AddResource(resourceInfo, addAmount);

            if (added > 0)
            {
                addedTotal += added;
            }
        }
        
        Terminal.Log($"Added {addedTotal} items to Inventory");

        CloseTerminal();
    }
    
    [RegisterCommand("givecores|cg", Help = "Give debug cores of every type", MinArgCount = 0, MaxArgCount = 1, Hint = "\ngivecores                      : Give 1,000 debug cores of every type\ngivecores 5103                 : Give 5,103 debug cores of every type")]

    public static void GiveCores(CommandArg[] args)
    {
        // One optional integer sets the amount per core type, defaulting to 1000.
        int resourceItemAmount = args.Length == 1 ? args[0].Int : 1000;

        var addedTotal = 0;

        var gameResources = GameData.instance;
        gameResources.PopulateAllResourceInfoDictionary();

        var handmadeIndexTable = gameResources.resources._handmadeItemsIndexTable;
        var gameResourcesSO = GameData.instance.resources;
        for (int i = 0; i < gameResourcesSO.AllContainedSOs.Count; i++)
        {
            // If the current item has indexed in playservices then that item, else use SO index
            var resourceInfo = handmadeIndexTable[i] ?? gameResourcesSO.AllContainedSOs[i];

            // Counts as a core any inventory resource flagged refined, plus the two named core
            // assets matched exactly by name.
            if (!resourceInfo.isCategoryInventory || !(resourceInfo.isRefinedResource || CompareObjectName(resourceInfo.name, "Unbounded_Core") || CompareObjectName(resourceInfo.name, "Medieval_Core")))
            {
                //Skip over any resources that are not data cores
                continue;
            }

            // IncrementResource adds the amount directly rather than through slot placement. The
            // total counts the requested amount for each success, so three core types at 1000
            // report 3000.
            bool succeeded = Player.instance.networkedPlayer.serverInventory.IncrementResource(resourceInfo, resourceItemAmount);

            if (succeeded)
            {
                addedTotal += resourceItemAmount;
            }
        }
        
        Terminal.Log($"Added total of {addedTotal} of pure data cores");

        CloseTerminal();
    }
    
    [RegisterCommand("takecores|ct", Help = "Reset debug cores of every type")]
    public static void TakeCores(CommandArg[] a)
    {
        var gameResources = GameData.instance;
        gameResources.PopulateAllResourceInfoDictionary();

        var handmadeIndexTable = gameResources.resources._handmadeItemsIndexTable;
        var gameResourcesSO = GameData.instance.resources;
        for (int i = 0; i < gameResourcesSO.AllContainedSOs.Count; i++)
        {
            // If the current item has indexed in playservices then that item, else use SO index
            var resourceInfo = handmadeIndexTable[i] ?? gameResourcesSO.AllContainedSOs[i];

            if (!resourceInfo.isCategoryInventory || !(resourceInfo.isRefinedResource || CompareObjectName(resourceInfo.name, "Unbounded_Core") || CompareObjectName(resourceInfo.name, "Medieval_Core")))
            {
                //Skip over any resources that are not data cores
                continue;
            }

            // Each core type is incremented by the negative of its current amount, which brings
            // the count to zero.
            int inventoryAmount = Player.instance.networkedPlayer.serverInventory.GetResourceAmount(resourceInfo.UniqueId);

            Player.instance.networkedPlayer.serverInventory
                .IncrementResource(resourceInfo, -inventoryAmount);
        }
        
        Terminal.Log($"All data core types cleared from inventory");

        CloseTerminal();
    }
    
    [RegisterCommand("toolbars_clear|tc", Help = "Remove every tool from the toolbars")]
    public static void ClearToolbars(CommandArg[] a)
    {
        // The slot index runs ten past MaximumSlotsPerArea. For each index, removal is tried on
        // every Player object in the scene.
        for (var i = 0; i < PlayerToolbar.MaximumSlotsPerArea + 10; i++)
        {
            List<bool> success = new List<bool>(UnityEngine.Object.FindObjectsOfType<Player>().Length);
            
            for (int j = 0; j < UnityEngine.Object.FindObjectsOfType<Player>().Length; j++)
            {
                success.Add(UnityEngine.Object.FindObjectsOfType<Player>()[j].toolbar.RemoveToolInstanceAt(i, true, false));
            }
            
            // If any player's removal succeeded, the unattach call on the local toolbar is skipped
            // for that slot.
            if (success.Any(t => t))
            {
                // Don't kill any prestige tools
                continue;
            }

            // Unattach is the second route, used only when no removal above succeeded for this
            // index.
            success.Add(Player.instance.toolbar.UnattachToolAtSlot(i));
        }

        Terminal.Log($"Either inventory was full or manually removed to empty them.");

        CloseTerminal();
    }

    [RegisterCommand("quests_active|qa", Help = "Show all active quests")]
    public static void QuestsActive(CommandArg[] a)
    {
        LogQuestListInSet("Active Quests", PlayerQuestSystem.Instance.Data.ActiveQuests);
        
        CloseTerminal();
    }
    [RegisterCommand("quests_complete|qc", Help = "Show all completed quests")]
    public static void QuestsCompleted(CommandArg[] a)
    {
        LogQuestListInSet("Completed Quests", PlayerQuestSystem.Instance.Data.CompletedQuests);
        
        CloseTerminal();
    }

    public static void LogQuestListInSet(string listHeader, HashSet<int> questChecks)
    {
        var questDict = PlayerQuestSystem.Instance.QuestDictionary;

        // Takes a working copy of the quest ids, so the caller's set is not changed as entries are
        // logged and removed.
        var questsFailed = questChecks.ToList();

        Terminal.Log(listHeader);
        Terminal.Log("------------------");

        var questDef = new
        {
            name = "",
            category = "",
            desc = ""
        };
        
        int naughtyIndex = 0;
        // Each pass logs quests whose previous quest is no longer pending. Up to 25 passes are
        // made, which bounds the work when a chain never resolves.
        while (questsFailed.Count > 0 && (naughtyIndex++ < 25))
        {
            // Walking backwards keeps RemoveAt from shifting entries not yet visited. With pending
            // [A, B] where B follows A, B is deferred in pass one and logged in pass two. With [B,
            // A], both are logged in pass one.
            for (int i = questsFailed.Count - 1; i >= 0; i--)
            {
                var quest     = questDict[questsFailed[i]];
                
                if (!quest.PreviousQuest.IsNone && questDict.TryGetValue(quest.PreviousQuest.ID, out var previousQuest) && questsFailed.Contains(previousQuest.index))
                {
                    // Has a dependency which hasn't been logged yet - it will get added once the parent is added
                    continue;
                }

                // The quest's debug JSON is parsed into an object shaped like questDef, and that
                // object's ToString is what gets printed.
                string semantics = JsonUtility.FromJson(quest.DebugSemantics, questDef.GetType()).ToString();

                Terminal.Log($"<#ffd420>{semantics}</color>");
                questsFailed.RemoveAt(i);
            }
        }
        // Anything still pending after the passes is reported with a single closing line.
        if (questsFailed.Count > 0)
        {
            Terminal.Log("...And a little lost...");
        }
    }

    [RegisterCommand("tapwire_scan|tws", Help = "Scans X Number of Tap Wires", MinArgCount = 0, MaxArgCount = 1, Hint = "\ntapwire_scan              : Simulates scanning 1 Tap Wire\ntws 4                     : Simulates scanning 4 Tap Wires")]
    public static void TapWireScan(CommandArg[] args)
    {
        // Defaults to one scan. An integer argument is added as given, so a negative number lowers
        // the count.
        int amount = 1;
        if (args.Length == 1)
        {
            amount = args[0].Int;
        }

        PlayerQuestSystem.Instance.Data.PulsesScanned += amount;
        
        Terminal.Log("Pulse scans: " + PlayerQuestSystem.Instance.Data.PulsesScanned + " / 16");

        CloseTerminal();
    }
    
    [RegisterCommand("tapwire_insert|twi", Help = "Inserts a Tap Wire into a bay in the Pulse Room", MinArgCount = 0, MaxArgCount = 1, Hint = "\ntapwire_insert 1          : Inserts a Tap Wire into bay 1\ntwi 4                     : Inserts a Tap Wire into bay 4")]
    public static void TapWireInsert(CommandArg[] args)
    {
        int bay = 1;
        if (args.Length == 1)
        {
            bay = args[0].Int;
        }

        // Bays are numbered 1 to 4 for the user and stored at indices 0 to 3. A value of 1 marks a
        // bay filled, and the log counts the entries equal to 1.
        if (bay < 1 || bay > 4)
        {
            Terminal.LogError($"Invalid Tap Wire Delay Interface Bay {bay}");
            CloseTerminal();
            return;
        }

        PlayerQuestSystem.Instance.Data.CitadelPulseInterfacesWireBaysState[bay - 1] = 1;
        
        Terminal.Log("Tapwire Bays: " + PlayerQuestSystem.Instance.Data.CitadelPulseInterfacesWireBaysState.Count(t => t == 1) + " / 4");

        CloseTerminal();
    }
    
    [RegisterCommand("mp_disconnect|mpd", Help = "Disconnect the client as if the host ended the game")]
    public static void NetworkDisconnectClient(CommandArg[] a)
    {
        // The host path runs when the server is active, either with a local client or with a ready
        // connection. The client-only path requires an authenticated, ready connection. Otherwise
        // nothing stops, but the message is still printed.
        if (NetworkServer.active && NetworkClient.active ||
            NetworkServer.active && NetworkClient.active == false && NetworkClient.connection.isReady)
        {
            NetworkManager.singleton.StopGameAtHost();
        }
        else if (NetworkServer.active == false && NetworkClient.active && NetworkClient.connection.isAuthenticated && NetworkClient.connection.isReady)
        {
            NetworkManager.singleton.StopGameAtClient();
        }

        Terminal.Log("Disconnected the client players");

        CloseTerminal();
    }
    
    [RegisterCommand("mp_showplayers|mpp", Help = "Shows information about all network players")]
    public static void NetworkShowPlayers(CommandArg[] a)
    {
        // Lists players only on an active server. Each line shows the name, netId as a colour
        // label, and team.
        if (NetworkServer.active)
        {
            foreach (var player in NetworkingManager.Singleton.PlayerCache.Values)
            {
                Terminal.Log($"> Name: {player.display.displayNameRaw}, Colour: P{player.netId}, Team: {player.TeamAssignment}");
            }
        }
    }
    
    [RegisterCommand("mp_start", Help = "Starts a multiplayer game of the given type", MinArgCount = 1, AutocompleteMethod = nameof(StartMultiplayerGame_Autocomplete), Hint = "\nAccepts the ID, the name of the game object, or the display name\nmp_start 0                     : Starts the game mode with id 0\nmp_start Defend The Nexus      : Starts the game named \"Defend The Nexus\"")]
    public static void StartMultiplayerGame(CommandArg[] args)
    {
        // An integer argument is taken as an index into the multiplayer game asset array, not as a
        // unique id.
        int multiplayerGameId = -1;
        if (args[0].IsInt)
        {
            multiplayerGameId = args[0].Int;
        }
        
        // Not an integer, so need to find a string match
        string search      = string.Join(" ", args.Select(a => a.String));
        var    gameDatas   = GameData.instance.multiplayerGames.AllContainedSOs.ToArray();
        var    gameChanger = MultiplayerGameState.instance;

        if (gameChanger is null)
        {
            Terminal.LogError($"[color={TELEPORT_COLOUR_DEBUG}]Unable to setup a multiplayer game without a [{nameof(MultiplayerGameState)}] in the scene[/color]");
            
            CloseTerminal();
            return;
        }

        if (multiplayerGameId < 0)
        {
            // Compare to the object name, and the display name
            for (int i = 0; i < gameDatas.Length; i++)
            {
                // The first asset whose name or display name matches supplies the index.
                if (!CompareObjectName(gameDatas[i].name, search) && !CompareObjectName(gameDatas[i].DisplayName, search))
                {
                    continue;
                    
                }
                multiplayerGameId = i;
                break;
            }
        }
        
        // If still nothing is found
        if (multiplayerGameId < 0 || multiplayerGameId >= gameDatas.Length)
        {
            Terminal.LogError($"[color={TELEPORT_COLOUR_DEBUG}]Unable to start multiplayer game with ID of \"{multiplayerGameId}\" using search \"{search}\". Double-check the search field.");
        }
        else
        {
            var gameData = gameDatas[multiplayerGameId];
            // The game is created from the chosen asset's unique id.
            gameChanger.Local_TryCreateGame(gameData.UniqueId, out _);
            
            Terminal.Log($"[color={TELEPORT_COLOUR_DEBUG}]Started multiplayer game [{gameData.name}] ({gameData.DisplayName})[/color]");
        }

        CloseTerminal();
    }
    
    public static void StartMultiplayerGame_Autocomplete(string term, List<string> results)
    {
        foreach (var gameSo in GameData.instance.multiplayerGames.AllContainedSOs)
        {
            if (string.IsNullOrWhiteSpace(term) || gameSo.name.IndexOf(term, IC_COMPARE) >= 0 || gameSo.DisplayName.IndexOf(term, IC_COMPARE) >= 0)
            {
                results.Add(gameSo.name);
            }
        }
    }
    
    [RegisterCommand("mp_end", Help = "Ends the active multiplayer game")]
    public static void EndMultiplayerGame(CommandArg[] a)
    {
        var gameChanger = MultiplayerGameState.instance;

        if (gameChanger is null)
        {
            Terminal.LogError($"[color={TELEPORT_COLOUR_DEBUG}]Unable to end multiplayer game without a [{nameof(MultiplayerGameState)}] in the scene[/color]");

            CloseTerminal();
            return;
        }

        gameChanger.RequestEndGameEarly();
        
        Terminal.Log($"[color={TELEPORT_COLOUR_DEBUG}]Ended multiplayer game[/color]");

        CloseTerminal();
    }
    
    [RegisterCommand("mp_print", Help = "Prints the state of the active multiplayer game")]
    public static void PrintMultiplayerGameState(CommandArg[] a)
    {
        string activeGame = "ActiveGameType_None";
        // Chooses a label by the runtime type of the active game data. Any type not listed keeps
        // the initial None label.
        switch (MultiplayerGameState.instance.ActiveGameData)
        {
            case MultiplayerGameAsteroids:
                activeGame = "ActiveGameType_DefendTheNexus";
                break;
            case MultiplayerGameLoot:
                activeGame = "ActiveGameType_GolemRun";
                break;
            case null:
                activeGame = "ActiveGameType_None";
                break;
        }
        
        Terminal.Log($"[color={TELEPORT_COLOUR_DEBUG}]Active Game: {activeGame}[/color]");
        Terminal.Log($"[color={TELEPORT_COLOUR_DEBUG}]Is in Lobby: {!MultiplayerGameState.instance.IsInGame}[/color]");
        // The maximum duration uses the null-conditional operator, so with no active game it
        // prints as empty after the slash.
        Terminal.Log($"[color={TELEPORT_COLOUR_DEBUG}]Time: {MultiplayerGameState.instance._timer}/{MultiplayerGameState.instance.ActiveGameData?.MaxGameDuration}[/color]");

        CloseTerminal();
    }

    [RegisterCommand("mp_debuggame", Help = "Shows the debug state of active multiplayer games")]
    public static void DebugMultiplayerGames(CommandArg[] a)
    {
        // Nexuses takes a filter and yields a (netId, team, position) tuple per nexus. Here only
        // nexuses used for games are printed.
        foreach ((uint netId, EMultiplayerTeam team, Vector3 position) in Nexuses(n => n.isUsedForGames))
        {
            Terminal.Log($"[color={TELEPORT_COLOUR_DEBUG}]ID: {netId}, Team: {team}, Position: {position}[/color]");
        }

        CloseTerminal();
    }

    [RegisterCommand("mp_list_nexuses", Help = "Prints all the nexuses - active if in-game, everything otherwise")]
    public static void PrintMultiplayerNexuses(CommandArg[] a)
    {
        var nexusPoints = new List<(uint, EMultiplayerTeam, Vector3)>();
        
        // Each pass has a cap, and the counter is decremented before adding, so a cap of 6 stops
        // at the sixth match and keeps at most five. Likewise the later caps of 12, 18 and 4 keep
        // at most 11, 17 and 3.
        int addedMax = 6;
        foreach ((uint netId, EMultiplayerTeam team, Vector3 position) in Nexuses(n => n.isUsedForGames))
        {
            
            if (--addedMax == 0)
            {
                break;
            }
            
            nexusPoints.Add((netId, team, position));
        }
        
        addedMax = 12;
        foreach ((uint netId, EMultiplayerTeam team, Vector3 position) in Nexuses(n => n.team == EMultiplayerTeam.Team_2))
        {
            // Passes after the first skip netIds already collected, so a nexus is listed once even
            // if it fits several filters.
            if (IsAlreadyAdded(nexusPoints, netId))
            {
                continue;
            }
            
            if (--addedMax == 0)
            {
                break;
            }
            
            nexusPoints.Add((netId, team, position));
        }
        
        addedMax = 18;
        foreach ((uint netId, EMultiplayerTeam team, Vector3 position) in Nexuses(n => n.team == EMultiplayerTeam.Team_1))
        {
            if (IsAlreadyAdded(nexusPoints, netId))
            {
                continue;
            }
            
            if (--addedMax == 0)
            {
                break;
            }
            
            nexusPoints.Add((netId, team, position));
        }
        
        addedMax = 4;
        foreach ((uint netId, EMultiplayerTeam team, Vector3 position) in Nexuses(n => n.team == EMultiplayerTeam.None))
        {
            if (IsAlreadyAdded(nexusPoints, netId))
            {
                continue;
            }
            
            if (--addedMax == 0)
            {
                break;
            }
            
            nexusPoints.Add((netId, team, position));
        }
        
        // Sorts by team in enum order first. Within a team, a key built from z, x and y decides
        // the order, with b compared against a so larger keys come first.
        nexusPoints.Sort((a, b) =>
        {
            int teamCompare = a.Item2.CompareTo(b.Item2);

            if (teamCompare != 0)
            {
                // If they're different teams, always order by team
                return teamCompare;
            }
                    
            return ((b.Item3.z * float.MaxValue + b.Item3.x) * float.MaxValue + b.Item3.y).CompareTo((a.Item3.z * float.MaxValue + a.Item3.x) * float.MaxValue + a.Item3.y);
        });

        Terminal.Log($"[color={TELEPORT_COLOUR_DEBUG}]Showing all currently active nexus points in game[/color]");
        
        EMultiplayerTeam printedTeam = EMultiplayerTeam.None;
        foreach ((uint netId, EMultiplayerTeam team, Vector3 position) in nexusPoints)
        {
            // A team heading is printed whenever the team differs from the previous line's team.
            // Sorting by team keeps each group together.
            if (team != printedTeam)
            {
                printedTeam = team;
                
                if (team == EMultiplayerTeam.None)
                {
                    Terminal.Log($"[color={TELEPORT_COLOUR_DEBUG}]Guardian Nexuses (Yellow)[/color]");
                }
                else if (team == EMultiplayerTeam.Team_2)
                {
                    Terminal.Log($"[color={TELEPORT_COLOUR_DEBUG}]Defender Team A - BLUE (Cyan)[/color]");
                }
                else
                {
                    Terminal.Log($"[color={TELEPORT_COLOUR_DEBUG}]Attacking Team B - RED (Pink)[/color]");
                }
            }
            
            Terminal.Log($"[color={TELEPORT_COLOUR_DEBUG}]ID: {netId}, Position: {position}[/color]");
        }
        
        CloseTerminal();

        // Linear scan of the collected tuples comparing netId only. Team and position are ignored.
        bool IsAlreadyAdded(List<(uint, EMultiplayerTeam, Vector3)> existing, uint netId)
        {
            foreach ((uint id, EMultiplayerTeam _, Vector3 _) in existing)
            {
                if (id == netId)
                {
                    return true;
                }
            }

            return false;
        }
    }
    
    [RegisterCommand("list_resources|lr", Help = "List all Resources in the game")]
    public static void ListResources(CommandArg[] a)
    {
        ListObjects(GameData.instance.resources.AllContainedSOs, item => $"{item.logNameOverride} - {item.name} (ID: {item.UniqueId})");
    }
    
    [RegisterCommand("list_unlocks|lun", Help = "List all Unlocks in the game")]
    public static void ListUnlocks(CommandArg[] a)
    {
        ListObjects(GameData.instance.unlocks.AllContainedSOs, item => $"{ItemLocalizationData.GetNameFor(item.name).GetLocalizedString()} - {item.name}");
    }    
    
    [RegisterCommand("list_upgrades|lup", Help = "List all Upgrades in the game")]
    public static void ListUpgrades(CommandArg[] a)
    {
        ListObjects(GameData.instance.upgrades.AllContainedSOs, item => $"{item.name}, Default Value: {(int)item.DefaultValue} (Core), {(float)item.DefaultValue} (Float)  [Level Increment: {(int)item.LevelIncrement} (Core), {(float)item.LevelIncrement} (Float)]");
    }
    
    [RegisterCommand("list_databank|ld", Help = "List all Data Bank Entries in the game")]
    public static void ListDataBankEntries(CommandArg[] a)
    {
        ListObjects(GameData.instance.databankEntries.AllContainedSOs, item => $"{ItemLocalizationData.GetNameFor(item.name).GetLocalizedString()} - {item.name}");
    }
    
    [RegisterCommand("list_keyitems|lk", Help = "List all Key Items in the game")]
    public static void ListKeyItems(CommandArg[] a)
    {
        ListObjects(GameData.instance.keyItems.AllContainedSOs, item => $"{item.index}: {item.name}");
    }
    
    [RegisterCommand("list_narrative|ln", Help = "List all Narrative Entries in the game")]
    public static void ListNarrativeEntries(CommandArg[] a)
    {
        ListObjects(GameData.instance.narrativeEntries.AllContainedSOs, item => $"{item._switchID} - {item.LinkedNarrativeTags}");
    }
    
    /// <summary>
    /// Prints each object with a 1-based number, putting `columns` entries on one log line. With 5
    /// objects and the default of 2, lines hold items 1–2, 3–4 and 5.
    /// </summary>
    public static void ListObjects<T>(IList<T> objects, Func<T, string> getLogCallback, int columns = 2) where T : UniqueIdScriptableObject
    {
        string output = $"<b>List of {objects.Count} objects</b>\n";
        int i = 0;
        foreach (var item in objects)
        {
            output += $"{++i}. [{getLogCallback(item)}]               ";
            
            // The second test flushes a final, partly filled line when the count is not a multiple
            // of columns.
            if (i % columns == 0 || i == objects.Count)
            {
                Terminal.Log(output);
                output = "";
            }
        }
        
        CloseTerminal();
    }

    [RegisterCommand("list_addressables|la", Help = "List all Currently loaded Addressable Groups in the game")]
    public static void ListAddresables(CommandArg[] a)
    {
        var output = "";
        // Prints one line per loaded additive scene name from the bundle manager. A null array
        // prints a notice, followed by an empty output line.
        var preloadManager = AssetBundleManager.loadedAdditiveScenes;

        if (preloadManager != null)
        {
            Terminal.Log(
                $"<b>List of {preloadManager.Length} addressable groups</b>\nWARNING: Excessive loading (>500) of groups WILL cause a fatal freeze.");

            foreach (var item in preloadManager)
            {
                output += $"{item}\n";
            }
        }
        else
        {
            Terminal.Log($"<b>No addressable preload managers found.</b>");
        }
        
        Terminal.Log(output);

        CloseTerminal();
    }
    
    /// <summary>
    /// Offers enum member names containing the term. The optional extra values are appended
    /// afterwards without filtering.
    /// </summary>
    public static void AutocompleteFromEnum<T>(string searchTerm, List<string> results, List<string> additionalValues = null) where T : Enum
    {
        results.AddRange(from string item in Enum.GetNames(typeof(T))
                         where string.IsNullOrWhiteSpace(searchTerm) || item.IndexOf(searchTerm, IC_COMPARE) >= 0
                         select item);
        
        if (additionalValues is not null)
        {
            results.AddRange(additionalValues);
        }
    }
    
    public static void CloseTerminal(string message = null, float delay = 0)
    {
        // The terminal reference is captured now so the coroutine closes the same instance later.
        CommandTerminal.Terminal terminal = SOAPI.game.terminalCheats.Terminal;

        // An open terminal is marked as closing immediately. The actual close happens in the
        // coroutine, after the optional message is logged.
        if (!Terminal.IsClosed)
        {
            Terminal.IsClosing = true;
        }

        if (!string.IsNullOrEmpty(message))
        {
            Terminal.Log(message);
        }

        // The coroutine runs on the game object behind SOAPI.game. With delay 0, it closes on its
        // first step, without a wait. A positive delay waits that many seconds first.
        SOAPI.game.StartCoroutine(DelayCloseTerminal());

        IEnumerator DelayCloseTerminal()
        {
            if (delay > 0)
            {
                yield return new WaitForSeconds(delay);
            }

            terminal.Close_Immediate();
            // Closing also clears the chat-hiding flag.
            terminal.HideTerminalChat = false;
        }
    }
    
    [RegisterCommand("lobby_player_count", Help = "Restarts network lobby to support a new player count.", MinArgCount = 1, MaxArgCount = 1, Hint = "\nlobby_player_count 8    : Sets network lobby's max player count to 8)")]
    public static void SetLobbyPlayerCount(CommandArg[] args)
    {    
        int playerCountToSet = args[0].Int;
        // Only applies when a lobby manager exists. Otherwise the game is treated as single player
        // and nothing changes.
        if(NetworkManager.singleton.DiscordLobbyManager != null){
            int maxVanillaPlayers = 4;
            // Accepted counts run from 1 to 4. For example, 8 is refused by the upper check and 0
            // by the lower one, with only a message logged.
            if(playerCountToSet > maxVanillaPlayers){
                    Terminal.Log($"Lobby Player Count: Cannot exceed {maxVanillaPlayers} players with vanilla");
            }
            else if(playerCountToSet < 1){
                    Terminal.Log($"Lobby Player Count: Cannot be under 1 player");
            } else {
                // Set the lobby player count to the (sanitized) input provided
                Terminal.Log($"Terrain Generation: Setting lobby player count to {playerCountToSet}");
                // The new maximum is stored before hosting stops. Setting _startHostNextStop then
                // makes the next stop start hosting again, so the restarted lobby uses the new
                // count.
                NetworkManager.singleton.DiscordLobbyManager._maxPlayerCount = playerCountToSet;
                // Stop network hosting so it restarts with the new player count
                ((DiscordLobbyManager)NetworkManager.singleton.DiscordLobbyManager).StopNetworkHosting_Internal(true);
                NetworkManager.singleton._startHostNextStop = true;
            }
        } else {
            Terminal.Log($"Lobby Player Count: Singleplayer game, no lobby present to change max player count from.");
        }
        
        CloseTerminal();
    }
}
