/*
 * Drives the new-game menu. An entry screen picks a preset and map, and a settings screen edits
 * the custom preset's individual settings, grouped by category tab. Init subscribes to MainMenuUI
 * screen events and builds one tab and panel per GameDifficultyCategory value and one button per
 * preset. It then fills the panels from GameModeSetting definitions. The preset of the last button
 * serves as the custom preset: choosing a preset copies its values into it, and the settings
 * screen edits it. Starting a game pushes the overrides, preset index and map into SaveState and
 * FlowManager, then loads the game screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable CS0618 // Type or member is obsolete

public partial class NewGameUI : MonoBehaviour
{
    /// <summary>
    /// Format string for the override counter, for example 3 gives "[3 settings active]".
    /// </summary>
    public const string ACTIVE_OVERRIDES_COUNT = "[{0} settings active]";

    public const string RESET_POPUP_TEXT = "All settings will be reset to default according to selected preset";
    public const string RESET_POPUP_CONFIRM = "Reset All";

    public const string CHANGE_PRESET_POPUP_TEXT = "Change preset?<br>Your overrides will be lost.";

    public const string NO_ACHIEVEMENTS_POPUP_TITLE = "Start Custom Game";
    public const string NO_ACHIEVEMENTS_POPUP_TEXT = "Achievements are disabled in custom game modes. Continue?";
    public const string NO_ACHIEVEMENTS_POPUP_CONFIRM = "Start Game";

    [SerializeField] public RectTransform m_screenContentArea;
    /// <summary>
    /// Shown only when the last active controller type is a joystick, checked each time the entry
    /// screen is shown.
    /// </summary>
    [SerializeField] public GameObject[] m_showOnController;

    [Header("Screen 1 - NEW")]

    [SerializeField] public Transform m_presetButtonsParent;
    [SerializeField] public GameObject m_presetButtonPrefab;
    [SerializeField] public GameObject m_standardModeSection;
    [SerializeField] public TMPro.TextMeshProUGUI m_selectedPresetSubtitle;
    [SerializeField] public TMPro.TextMeshProUGUI m_selectedModeDescription;

    [Header("Screen 1 - Custom Mode")]
    [SerializeField] public GameObject[] m_customModeGameObjects;
    [SerializeField] public TMPro.TextMeshProUGUI m_customModeActiveOverrides;
    [SerializeField] public TMPro.TextMeshProUGUI m_activePresetHelpText;
    [SerializeField] public UnityEngine.UI.Image m_mainAreaBackgroundImage;
    [SerializeField] public UnityEngine.Color m_mainAreaColorWhenCustom;

    [Header("Screen 1")]
    [SerializeField] public GameObject m_screenEntry;
    [SerializeField] public Button m_closeScreenButton;
    [SerializeField] public Button m_startGameButton;
    [SerializeField] public Button m_settingsButton;
    [SerializeField] public DropdownUI m_presetDropdown;
    [SerializeField] public DropdownUI m_mapDropdown;

    /// <summary>
    /// Pairs a category tab with its settings panel. Init adds one pair per GameDifficultyCategory
    /// value, in enum order, so a list index is also the category's position in the enum.
    /// </summary>
    public struct TabItem
    {
        public GameSettingsUITab Tab;
        public GameSettingsUIContent Content;
    }

    [Serializable]
    public struct UIRow
    {
        public GameObject SelectionIndicator;
        public Selectable Selectable;
    }

    /// <summary>
    /// Rows of the entry screen, navigated by index. Only the SelectionIndicator of _selectedRow is
    /// kept active by SelectRow.
    /// </summary>
    [SerializeField] public UIRow[] m_rows;

    [Header("Screen 2")]
    [SerializeField] public GameObject m_screenSettings;
    [SerializeField] public Button m_closeSettingsButton;
    [SerializeField] public Button m_resetAllButton;
    [SerializeField] public TMPro.TextMeshProUGUI m_selectedPresetName;
    [SerializeField] public TMPro.TextMeshProUGUI m_selectedMapName;
    [SerializeField] public UnityEngine.UI.Image m_selectedMapImage;
    [SerializeField] public Button m_backToEntryButton;

    [Header("UI Settings")]
    [SerializeField] public Transform m_tabsParent;
    [SerializeField] public GameObject m_tabPrefab;
    
    [SerializeField] public Transform m_panelsParent;
    [SerializeField] public GameObject m_panelPrefab;

    [SerializeField] public TMPro.TextMeshProUGUI m_helpTextTitle;
    [SerializeField] public TMPro.TextMeshProUGUI m_helpTextLabel;
    [SerializeField] public Image m_helpTextIcon;

    [SerializeField] public TMPro.TextMeshProUGUI m_activeOptionsLabel;

    public bool IsOpen
    {
        get => _mainMenuUI.CurrentScreen == MainMenuUI.EScreen.New || _mainMenuUI.CurrentScreen == MainMenuUI.EScreen.NewCustom;
        // Writing true switches to the New screen, and writing false goes back to MainMenu. It
        // never sets NewCustom directly.
        set => _mainMenuUI.CurrentScreen = value ? MainMenuUI.EScreen.New : MainMenuUI.EScreen.MainMenu;
    }

    public bool IsInSettingsScreen => _mainMenuUI.CurrentScreen == MainMenuUI.EScreen.NewCustom;

    public GameModePreset SelectedPreset
    {
        get { return _uiPresetButtons[_selectedPresetButton].Preset; }
        // If no button holds the given preset, the assignment is silently ignored and the
        // selection stays as it was.
        set
        {
            var presetButton = _uiPresetButtons.FirstOrDefault(button => { return button.Preset == value; });

            if (presetButton != null)
            {
                var buttonIndex = _uiPresetButtons.IndexOf(presetButton);

                _selectedPresetButton = buttonIndex;

                OnPresetButtonSelected(presetButton);
            }
        }
    }

    /// <summary>
    /// Matched by the preset asset's name string, so renaming that asset changes the result.
    /// </summary>
    public bool IsInExperimentalPreset => SelectedPreset.name == "AlienLife";

    /// <summary>
    /// Uses the button's IsCustom flag, while GetCustomModePreset takes the last button's preset.
    /// </summary>
    public bool IsInCustomMode => _uiPresetButtons[_selectedPresetButton].IsCustom;

    public List<GameModePreset> AllPresets => GameModePreset.GetPresets();

    public List<LevelDefinition> AllMaps => LevelDefinition.GetAllLevelDefinitions();

    public bool _isPresetChangePending;
    public GameModePreset _pendingPreset;
    public MainMenuUI _mainMenuUI;
    public List<TabItem> _uiTabs;
    public int _selectedRow;
    public LevelDefinition _selectedMap;
    /// <summary>
    /// Frame on which Open last ran. Starting at -1 means no frame matches until the menu has been
    /// opened once.
    /// </summary>
    public int _frameChangedScreens = -1;
    public List<NewGameUIPresetButton> _uiPresetButtons;
    /// <summary>
    /// Index into _uiPresetButtons. It is also the preset id handed to FlowManager for standard
    /// presets.
    /// </summary>
    public int _selectedPresetButton;
    public bool _isNavigatingPresetButtons;
    public Color _mainAreaDefaultColor;
    public int _lastCustomModePreset;
    public int _lastCustomModeMap;
    public GameSettingsUIItem _selectedUIItem;
    public GameSettingsUIItem _scansItem;
    public GameSettingsUIItem _questsItems;
    public GameSettingsUIItem _techAllAccess;

    /// <summary>
    /// Order matters here. Tabs and preset buttons must exist before SetupSettingsUI runs, because
    /// it looks up panels by category and writes defaults into the last preset button.
    /// </summary>
    public void Init(MainMenuUI mainMenuUI)
    {
        _mainMenuUI = mainMenuUI;

        // Only entering New opens the menu. Entering NewCustom does not re-run Open, while leaving
        // either screen closes it.
        _mainMenuUI.OnScreenEnter += (screen) => { if (screen == MainMenuUI.EScreen.New) Open(); };
        _mainMenuUI.OnScreenExit += (screen) => { if (screen == MainMenuUI.EScreen.New || screen == MainMenuUI.EScreen.NewCustom) Close(); };

        // Create tabs and panels
        _uiTabs = new List<TabItem>();

        foreach (GameDifficultyCategory gameDifficultyCategory in Enum.GetValues(typeof(GameDifficultyCategory)))
        {
            var uiTabGameObject = GameObject.Instantiate(m_tabPrefab, m_tabsParent);
            var uiContentGameObject = GameObject.Instantiate(m_panelPrefab, m_panelsParent);

            var uiTab = uiTabGameObject.GetComponent<GameSettingsUITab>();
            var uiContent = uiContentGameObject.GetComponent<GameSettingsUIContent>();

            var displayName = gameDifficultyCategory.ToString();
            
            uiTab.name = displayName;
            uiTab.Init(this, displayName);

            uiContent.gameObject.name = displayName;
            uiContent.Init(this, displayName);

            var tabItem = new TabItem
            {
                Tab = uiTab,
                Content = uiContent
            };

            _uiTabs.Add(tabItem);
        }

        // Create preset UI buttons
        _uiPresetButtons = new List<NewGameUIPresetButton>();

        AllPresets.ForEach((preset) =>
        {
            CreatePresetUIButton(preset);
        });

        // Build UI from definitions
        SetupSettingsUI(GameModeSetting.instance.Settings);
    }

    public void Open()
    {
        ShowEntryScreen();

        // Screen-specific navigation
        UpdateEntryScreen();

        // Recorded so that Update ignores input on the frame the menu opened, and a button press
        // from that frame is not handled here as well.
        _frameChangedScreens = Time.frameCount;
    }

    public void CloseFromControllerBackButton()
    {
        // Acts for keyboard, mouse and joystick input, but not for a joystick whose last active
        // controller has the Custom type. Otherwise it does nothing.
        if ((ReInput.controllers.GetLastActiveControllerType() == ControllerType.Joystick && ReInput.controllers.GetLastActiveController().type != ControllerType.Custom) ||
            ReInput.controllers.GetLastActiveControllerType() == ControllerType.Keyboard || ReInput.controllers.GetLastActiveControllerType() == ControllerType.Mouse)
        {
            if (IsInSettingsScreen)
            {
                ShowEntryScreen();
            }
            else
            {
                _mainMenuUI.ProcessBackButton();
            }
        }
    }

    public void Close()
    {
        IsOpen = false;
    }

    /// <summary>
    /// Exactly one tab ends up selected and one panel visible. An index outside 0..Count-1
    /// deselects every tab and hides every panel.
    /// </summary>
    public void SelectTab(int tabIndex)
    {
        for (int i = 0; i < _uiTabs.Count; i++)
        {
            if (i != tabIndex)
            {
                _uiTabs[i].Tab.SetIsSelected(false);
                _uiTabs[i].Content.SetIsVisible(false);
            }
            else
            {
                _uiTabs[i].Tab.SetIsSelected(true);
                _uiTabs[i].Content.SetIsVisible(true);
            }
        }
    }

    /// <summary>
    /// Walks the enum values only as a counter into _uiTabs, which works because Init created the
    /// tabs in the same enum order. A tab that is not in the list selects nothing.
    /// </summary>
    public void SelectTab(GameSettingsUITab gameSettingsUITab)
    {
        int i = 0;
        foreach (GameDifficultyCategory gameDifficultyCategory in Enum.GetValues(typeof(GameDifficultyCategory)))
        {
            if (_uiTabs[i].Tab.Equals(gameSettingsUITab))
            {
                SelectTab(i);
                break;
            }

            i++;
        }
    }

    public void RefreshLocalization()
    {
        foreach (var uiTab in _uiTabs)
        {
            uiTab.Tab.RefreshLocalization();
            uiTab.Content.RefreshLocalization();
        }
    }

    public void Update()
    {
        // Input is frozen while the main menu is in a transition, or while the MainMenu screen
        // waits for EnableInputTime.
        bool frozen = (_mainMenuUI.IsInTransition || MainMenuUI.instance.CurrentScreen == MainMenuUI.EScreen.MainMenu && Time.time < MainMenuUI.instance.EnableInputTime);

        // Only the entry screen (New) is driven from here. The settings screen (NewCustom) reads
        // no input in this method.
        if (!frozen && Time.frameCount != _frameChangedScreens && _mainMenuUI.CurrentScreen == MainMenuUI.EScreen.New)
        {
            // The else-if chain handles at most one action per frame. Next wins over Previous,
            // then Accept, then Start.
            if (ReInput.players.GetPlayer(0).GetButtonDown("Next"))
            {
                NavigateRow(1);
            }
            else if (ReInput.players.GetPlayer(0).GetButtonDown("Previous"))
            {
                NavigateRow(-1);
            }
            else if (ReInput.players.GetPlayer(0).GetButtonDown("Accept"))
            {
                OnClickSettingsButton();
            }
            else if (ReInput.players.GetPlayer(0).GetButtonDown("Start"))
            {
                OnClickStartGameButton();
            }
        }
    }

    public void UpdateEntryScreen()
    {
        // Reset selected row
        SelectRow(0);
    }

    public void UpdateSettingsScreen()
    {
        // Reset navigation to first tab
        SelectTab(0);
    }

    public void ShowEntryScreen()
    {
        m_screenEntry.SetActive(true);
        m_screenSettings.SetActive(false);
        // Also used to come back from the settings screen, which moves the main menu state from
        // NewCustom back to New.
        _mainMenuUI.ChangeScreen(MainMenuUI.EScreen.New);

        foreach (var obj in m_showOnController)
            obj.gameObject.SetActive(ReInput.players.GetPlayer(0).controllers.GetLastActiveControllerType() == ControllerType.Joystick);
    }

    public void ShowSettingsScreen()
    {
        m_screenEntry.SetActive(false);
        m_screenSettings.SetActive(true);
    }

    public void OnClickCloseMenu()
    {
        AudioManager.TryPlayOneShot(AudioDefines.instance.mainMenu_ClickOption);

        _mainMenuUI.PlayBackSound();

        Close();
    }

    public void CreatePresetUIButton(GameModePreset preset)
    {
        var presetButton = GameObject.Instantiate(m_presetButtonPrefab, m_presetButtonsParent);
        var uiPresetButton = presetButton.GetComponent<NewGameUIPresetButton>();

        uiPresetButton.Init(preset);
        uiPresetButton.OnSelect += OnPresetButtonSelected;
        uiPresetButton.name = uiPresetButton.Preset.name;

        _uiPresetButtons.Add(uiPresetButton);
    }

    /// <summary>
    /// Row movement is blocked while a notification overlay is up, so navigation cannot reach the
    /// entry rows behind the overlay.
    /// </summary>
    public void NavigateRow(int direction)
    {
        if (GameplayUI._instance.ActiveNotificationOverlay)
            return;

        // Figure out which simple rows can be selected based on current preset.
        // Rows can be unselectable if the preset has locked settings for them.
        int nextSelectableRow = GetNextSelectableRow(direction);

        if (nextSelectableRow != -1)
        {
            SelectRow(nextSelectableRow);
        }
    }

    /// <summary>
    /// The direction must be 1 or -1. The walk wraps around and stops at the first row whose
    /// EnableMaterialForScreen flag is true. It gives up once it returns to the current row. For
    /// example, with 4 rows, current row 1 and direction 1, it checks 2, 3, 0 and then 1. Because
    /// the last check is on the current row itself, it returns 1 when no other row is enabled but
    /// row 1 is. It returns -1 only when no row is enabled.
    /// </summary>
    public int GetNextSelectableRow(int direction)
    {
        if (direction != 1 && direction != -1) throw new ArgumentException();

        // Check starts at one past current, moving in the specified direction, and ends once it catches up to the current

        int nextSelectableRow = _selectedRow;
        bool nextSelectableRowIndicatorActive = false;

        int rowCount = m_rows.Length;

        do
        {
            // Adding rowCount keeps the value non-negative before the modulus. For example, (0 - 1
            // + 4) % 4 = 3.
            nextSelectableRow = (nextSelectableRow + direction + rowCount) % rowCount; // Ensures positive modulus

            // The enable flags on the entry screen are indexed by row, so enableObjects needs at
            // least m_rows.Length entries.
            nextSelectableRowIndicatorActive = m_screenEntry.GetComponent<EnableMaterialForScreen>().enableObjects[nextSelectableRow] == true;

        } while (nextSelectableRow != _selectedRow && nextSelectableRowIndicatorActive == false);

        if (nextSelectableRowIndicatorActive)
            return nextSelectableRow;
        else
            return -1;
    }

    /// <summary>
    /// Turns off the old indicator before moving the index, so only one indicator is lit at a time.
    /// </summary>
    public void SelectRow(int rowIndex)
    {
        // Disable current
        m_rows[_selectedRow].SelectionIndicator.SetActive(false);

        // Select new
        _selectedRow = rowIndex;
        m_rows[rowIndex].SelectionIndicator.SetActive(true);
    }

    public void OnClickSettingsButton()
    {
        AudioManager.TryPlayOneShot(AudioDefines.instance.newGame_presetSelect);

        // In custom mode the screen opens directly. From a standard preset the player must first
        // confirm a popup, because confirming overwrites the custom preset.
        if (IsInCustomMode)
        {
            // Open the settings screen
            ShowSettingsScreen();

            // Screen-specific navigation
            UpdateSettingsScreen();

            _mainMenuUI.ChangeScreen(MainMenuUI.EScreen.NewCustom);
        }
        else
        {
            GameplayUI.OpenPopupYesNo("Start Custom Game", "Custom mode will copy all game settings from the selected bundle. After that, the selected bundle won't affect the rest of the game session.", "Start Game", (confirm) =>
            {
                if (confirm)
                {
                    // Update custom mode to selected preset
                    SetPreset(SelectedPreset, false, true);
                    // GetCurrentMap is still on the standard path here, because the selected
                    // button has not changed. The custom map therefore becomes the selected
                    // preset's map.
                    SetMap(GetCurrentMap());

                    // Open the settings screen
                    ShowSettingsScreen();

                    // Screen-specific navigation
                    UpdateSettingsScreen();

                    _mainMenuUI.ChangeScreen(MainMenuUI.EScreen.NewCustom);
                }
            }, false);
        }
    }

    public void NavigatePresetButton(int direction)
    {
        // Wraps both ways. For example, with 4 buttons, index 0 and direction -1 gives (0 - 1 + 4)
        // % 4 = 3.
        int nextButtonIndex = (_selectedPresetButton + direction + _uiPresetButtons.Count) % _uiPresetButtons.Count; // Ensures positive modulus
        SelectPresetButton(nextButtonIndex);
    }

    /// <summary>
    /// Selection flow: it records the button index and shows the standard-mode section only for
    /// non-custom buttons. It then picks a hint, refreshes the preset name, and copies the preset
    /// into the custom preset while refreshing the map dropdown. It does not reset the override
    /// controls.
    /// </summary>
    public void OnPresetButtonSelected(NewGameUIPresetButton presetButton)
    {
        var preset = presetButton.Preset;

        if (preset != null)
        {
            var buttonIndex = _uiPresetButtons.IndexOf(presetButton);

            _selectedPresetButton = buttonIndex;

            m_standardModeSection.SetActive(!presetButton.IsCustom);

            // Pick a random description
            {
                var possibleDescriptions = preset.PresetHints;
                // Random.Range with ints excludes its upper bound, so the offset is 0..Length-2,
                // and the button index then rotates it. For example, with 3 hints and button 2,
                // this gives (0+2)%3=0 → 2 or (1+2)%3=0. PresetHints must not be empty, or the
                // modulus divides by zero.
                int descriptionToUse = (UnityEngine.Random.Range(0, possibleDescriptions.Length - 1) + buttonIndex) % possibleDescriptions.Length;

                m_selectedModeDescription.text = possibleDescriptions[descriptionToUse].ToLocalized();
            }

            UpdateSelectedPresetName();

            SetPreset(preset, true, false);
        }
    }

    /// <summary>
    /// Clears the selected flag on every button, then raises the chosen button's OnSelect event.
    /// Init subscribed OnPresetButtonSelected to that event.
    /// </summary>
    public void SelectPresetButton(int buttonIndex)
    {
        foreach (var presetButton in _uiPresetButtons)
        {
            presetButton.SetSelected(false);
        }

        _uiPresetButtons[buttonIndex].SelectPreset();
    }

    /// <summary>
    /// The dropdown index is used directly as the button index, so the dropdown entries must be in
    /// the same order as _uiPresetButtons.
    /// </summary>
    public void OnPresetDropdownValueChanged(int dropdownIndex, string _)
    {
        var presetButton = _uiPresetButtons[dropdownIndex];
        OnPresetButtonSelected(presetButton);
    }

    public void OnMapDropdownValueChanged(int mapIndex, string _)
    {
        var allMaps = UnlockedMaps;

        // An index past the unlocked list, or a destroyed or null map entry, is ignored and the
        // current map stays.
        if (allMaps.Count > mapIndex)
        {
            var mapChoice = allMaps[mapIndex];

            if (mapChoice)
            {
                SetMap(mapChoice);
            }
        }
    }

    public void OnClickStartGameButton()
    {
        // Stays 0 for the custom button. Standard presets pass their button index.
        int presetId = 0;
        var presetButtonSelection = _uiPresetButtons[_selectedPresetButton];

        // Set override if it's any standard setting.
        if (presetButtonSelection.IsCustom == false)
        {
            presetId = _selectedPresetButton;
        }

        LevelDefinition mapToUse = GetCurrentMap();

        var newGameSettings = FlowManager.instance;
        // Overrides are only built for the custom button, and only when its preset is not null or
        // destroyed. Otherwise null is passed, meaning no overrides.
        var settingsOverride = presetButtonSelection.IsCustom && GetCustomModePreset() ? GetCustomModePreset().ConvertToGameSettingsSaveInfo() : null;

        bool hasNoPreset = presetButtonSelection.IsCustom && settingsOverride != null;
        
        // Alien life is special, its not technically a "changed preset", but a global override
        bool hasNoPresetAndIsNotAlienLife = !mapToUse.IsAlienLife;

        if (newGameSettings != null && (hasNoPreset && hasNoPresetAndIsNotAlienLife))
        {
            StartNewGameWithSelectedSettings(settingsOverride, presetId, mapToUse, IsPresetModified());
        }
        else
        {
            StartNewGameWithSelectedSettings(settingsOverride, presetId, mapToUse, IsPresetModified());
        }
    }

    public void TryStartNewGameWithSelectedSettings()
    {
        // Always passes preset id 0 and takes the custom preset's overrides, whichever button is
        // selected.
        StartNewGameWithSelectedSettings(GetCustomModePreset() ? GetCustomModePreset().ConvertToGameSettingsSaveInfo() : null, 0, GetCurrentMap(), IsPresetModified());
    }

    public void StartNewGameWithSelectedSettings(List<SaveState.GameModeSettingSaveInfo> settingsOverride, int presetId, LevelDefinition mapToUse, bool isPresetModified)
    {
        var gameStateMgr = FlowManager.instance;

        // Alien life is special, its not technically a "changed preset", but a global override
        bool hasNoPresetAndIsNotAlienLife = !mapToUse.IsAlienLife;
        
        // 1. Place any overides the player chose into the save
        if (settingsOverride != null && settingsOverride.Count > 0 && hasNoPresetAndIsNotAlienLife)
        {
            // Assigns the same list object, not a copy. The WorldBounds Add below therefore also
            // grows settingsOverride, and the grown list is what reaches SetNewGameCustomSettings.
            SaveState.instance.gameModeSettings = settingsOverride;

            if (gameStateMgr.gameModeSettings != null)
            {
                if (gameStateMgr.gameModeSettings.FindItem("WorldBounds") != null)
                {
                    var worldBounds = gameStateMgr.gameModeSettings.FindItem("WorldBounds");
                    var worldBoundsSave = SaveState.instance.gameModeSettings.Find((element) => { return element.definitionName == "WorldBounds"; });

                    if (worldBounds != null && worldBoundsSave != null)
                    {
                        // With a single override, WorldBounds is forced to 1 and appended to the
                        // override list again.
                        if (settingsOverride.Count > 1)
                        {
                            // More than one setting was passed, leave as passed
                        }
                        else
                        {
                            // Meaning we have a single custom override made by player, and need to add it to the current mode as is
                            worldBoundsSave.value = 1;
                            // Appends the entry already found in the list. The list then holds
                            // that same WorldBounds object twice, with a value of 1.
                            SaveState.instance.gameModeSettings.Add(worldBoundsSave);
                        }
                    }
                }
            }
        }

        // Mirrors the condition above, so FlowManager receives either the written list or an empty
        // one, never null.
        var gameModeOverrides = settingsOverride != null && settingsOverride.Count > 0 && hasNoPresetAndIsNotAlienLife ? settingsOverride : new List<SaveState.GameModeSettingSaveInfo>();

        gameStateMgr.SetNewGameCustomSettings(gameModeOverrides, presetId, isPresetModified);

        var newGameSettings = FlowManager.instance;

        // 2. LEVEL OVERRIDE
        if (mapToUse != null && gameStateMgr.curLevel != mapToUse)
        {
            if (newGameSettings != null)
            {
                Debug.Log($"[NewGameUI] Selected new map: {mapToUse.name}");

                newGameSettings.SetCurrentLevel(mapToUse);
            }
        }

        // The new game starts from the load-screen callback, so it begins after the game screen
        // load. The main menu is closed right away.
        FlowManager.LoadScreen(FlowManager.ScreenType.Game, () => FlowManager.StartNewGame());

        MainMenuUI.instance.Close();
    }

    /// <summary>
    /// A standard preset counts as modified for any button index above 0, so button 0 is the only
    /// unmodified standard preset. The custom button counts as modified when its preset holds at
    /// least one setting.
    /// </summary>
    public bool IsPresetModified()
    {
        var presetButtonSelection = _uiPresetButtons[_selectedPresetButton];

        if (presetButtonSelection.IsCustom == false)
        {
            return _selectedPresetButton > 0;
        }
        else
        {
            var resultPreset = GetCustomModePreset();

            return resultPreset != null && resultPreset.Settings.Count != 0;
        }
    }

    public void SetupSettingsUI(List<GameModeItem> settings)
    {
        foreach (var settingProperties in settings)
        {
            // First throws if no panel has the setting's category, so every setting category must
            // match a GameDifficultyCategory value.
            var gameSettingsUIContent = _uiTabs.First(e=>e.Content.Category == settingProperties.Category).Content;
            
            var customGameModeSettings = gameSettingsUIContent.AddItem(settingProperties);

            // Assign to custom mode preset
            var customModePreset = _uiPresetButtons.ElementAt(_uiPresetButtons.Count - 1);
            // Seeds the last button's preset with every setting's default, so the custom preset
            // starts fully populated.
            customModePreset.Preset.SetValue(settingProperties, settingProperties.DefaultValue);

            switch (settingProperties.Setting)
            {
                // Keeps the UI item for NoScanRequirements. SetPreset's control reset also skips
                // that setting.
                case EGameModeSettingType.General_NoScanRequirements: _techAllAccess = customGameModeSettings; break;
            }
        }
    }

    /// Functions to implement control from the keyboard
    public void NavigateSettingsTab(int direction)
    {
        // Same wrapping walk as GetNextSelectableRow, but over the tabs. The enable flags come
        // from the settings screen's EnableMaterialForScreen, which is searched even when it is
        // inactive. If no tab is enabled, nothing changes.
        if (direction != 1 && direction != -1) throw new ArgumentException();

        var tabNavigationGameObject = m_screenSettings.GetComponentInChildren<EnableMaterialForScreen>(true).gameObject;
        int nextSelectableTab = GetSelectedTabIndex();
        // With no tab selected the walk ends on the last tab, so every tab is tried once
        int lastSelectableTab = nextSelectableTab < 0 ? _uiTabs.Count - 1 : nextSelectableTab;
        bool nextSelectableTabActive = false;

        do
        {
            nextSelectableTab = (nextSelectableTab + direction + _uiTabs.Count) % _uiTabs.Count; // Ensures positive modulus
            nextSelectableTabActive = tabNavigationGameObject.GetComponent<EnableMaterialForScreen>().enableObjects[nextSelectableTab] == true;

        } while (nextSelectableTab != lastSelectableTab && nextSelectableTabActive == false);

        if (nextSelectableTabActive)
        {
            SelectTab(nextSelectableTab);
        }
    }

    /// Functions to implement control from the keyboard
    public int GetSelectedTabIndex()
    {
        // Returns the first selected tab. SelectTab keeps at most one tab selected, and -1 means
        // none.
        for (int i = 0; i < _uiTabs.Count; ++i)
            if (_uiTabs[i].Tab.IsSelected)
                return i;

        return -1;
    }

    /// Functions to implement control from the keyboard
    public GameSettingsUIContent GetSelectedContentPage()
    {
        int index = GetSelectedTabIndex();

        if (index != -1)
            return _uiTabs[index].Content;
        else
            return null;
    }

    public void OnSettingsItemDeselected(GameSettingsUIItem uiItem)
    {
        RemoveHelpText();
    }

    public void OnSettingsItemSelected(GameSettingsUIItem uiItem)
    {
        _selectedUIItem = uiItem;

        // Stored so that the help text follows the item that most recently gained selection.
        // Deselection only clears the text and keeps the reference.
        SetHelpText(_selectedUIItem.SettingsItem);
    }

    public void OnSettingsItemOverridden(GameSettingsUIItem uiItem)
    {
        ShowPresetOverrideState();
    }

    /// Functions to show and hide custom mode description
    public void RemoveHelpText()
    {
        m_helpTextIcon.gameObject.SetActive(false);
        m_helpTextLabel.text = string.Empty;
    }

    public void SetHelpText(GameModeItem item)
    {
        // The icon object is hidden when the item has no DisplayIcon, while the sprite is still
        // assigned, possibly null.
        m_helpTextIcon.gameObject.SetActive(item.DisplayIcon != null);
        m_helpTextIcon.sprite = item.DisplayIcon;
        m_helpTextLabel.text = item.TooltipInfo.ToLocalized();
    }

    // custom mode settings
    public void OnClickResetAllSettings()
    {
        // Replaces any earlier confirm callback on the shared popup.
        GameplayUI.OpenPopupYesNo(RESET_POPUP_CONFIRM, RESET_POPUP_TEXT, RESET_POPUP_CONFIRM, (confirm) => { if (confirm) ResetAllSettingsToDefault(); }, false);
    }

    /// <summary>
    /// Clears three layers in order: the save's override list, the custom preset's stored settings,
    /// and then each panel's controls back to their defaults.
    /// </summary>
    public void ResetAllSettingsToDefault()
    {
        SaveState.instance.gameModeSettings.Clear();

        // Set them in custom mode preset
        var customPreset = _uiPresetButtons.ElementAt(_uiPresetButtons.Count - 1).Preset;

        customPreset.Settings.Clear();

        foreach (var entry in _uiTabs)
        {
            entry.Content.ResetAllSettingsToDefault();
        }
    }

    public void OnClickBackToEntryScreen()
    {
        ShowEntryScreen();
    }

    // Called to show "Custom Settings" state
    public void ShowPresetOverrideState()
    {
        // Every custom-mode element below, including the reset button and the counter label,
        // follows this one flag. The counter first reads 0 and is recounted only when the preset
        // is modified.
        bool isInModifiedPreset = IsPresetModified();

        m_helpTextTitle.text = "NG_SETTINGS_TITLE_PRESET".ToLocalized();
        m_customModeActiveOverrides.gameObject.SetActive(isInModifiedPreset);
        m_activePresetHelpText.gameObject.SetActive(isInModifiedPreset);
        m_resetAllButton.gameObject.SetActive(isInModifiedPreset);
        foreach (var entry in m_customModeGameObjects) entry.SetActive(isInModifiedPreset);

        m_activeOptionsLabel.gameObject.SetActive(isInModifiedPreset);
        m_activeOptionsLabel.text = string.Format(ACTIVE_OVERRIDES_COUNT, 0);

        if (isInModifiedPreset)
        {
            var customPreset = GetCustomModePreset();
            int checkOverrideCount = 0;
        
            // Get count of active options
            var gameSettingsSaveInfo = customPreset.ConvertToGameSettingsSaveInfo();

            // Expected count. The loop's count falls short of it by the number of names that no
            // GameModeItem is registered under, and any shortfall triggers the mismatch log.
            int activeCounts = gameSettingsSaveInfo.Count;

            {
                foreach (var saveInfo in gameSettingsSaveInfo)
                {
                    var item = GameModeItem.FindItem(saveInfo.definitionName);

                    if (item == null)
                    {
                        Debug.LogError($"[NewGameUI] Preset Button '{name}' has unregistered GameOption '{saveInfo.definitionName}'");
                        continue;
                    }

                    // Scans every GameSettingsUIItem in the scene, inactive ones included, and
                    // matches on the settings asset name. First throws when an entry has a
                    // definition but no UI item. Each control is set to the saved value and then
                    // clicked.
                    GameObject.FindObjectsByType<GameSettingsUIItem>(FindObjectsInactive.Include, FindObjectsSortMode.None).First(elt => { return Equals(elt.SettingsItem.name, item.name); }).SelectOption(saveInfo.value);
                    GameObject.FindObjectsByType<GameSettingsUIItem>(FindObjectsInactive.Include, FindObjectsSortMode.None).First(elt => { return Equals(elt.SettingsItem.name, item.name); }).OnPlayerClick();

                    checkOverrideCount++;
                }
            }

            // For example, 5 saved entries with 1 unregistered name shows "[4 settings active]"
            // and logs a mismatch.
            m_activeOptionsLabel.text = string.Format(ACTIVE_OVERRIDES_COUNT, checkOverrideCount);

            if (checkOverrideCount != activeCounts)
            {
                Debug.Log($"+++++++++++++++++++++++++++++++++++++++++++++Mismatch between override counters");
            }
        }
    }

    /// <summary>
    /// The custom preset (last button) always becomes a copy of the given preset. The map dropdown
    /// refresh and the control reset are each optional, chosen by the two flags.
    /// </summary>
    public void SetPreset(GameModePreset preset, bool updateMapDropdown, bool resetOverrideControls)
    {
        // Update the custom mode preset to inherit from the selected preset
        var customModePreset = _uiPresetButtons.ElementAt(_uiPresetButtons.Count - 1);
        customModePreset.Preset.CopyFrom(preset);

        if (updateMapDropdown)
        {
            var allMaps = AllMaps;

            // Set map dropdown options to list of unlocked maps
            if (allMaps.Count > 0)
            {
                var mapList = new List<string>();

                foreach (var mapDef in allMaps)
                {
                    if (mapDef.IsUnlocked)
                    {
                        // Only unlocked maps are listed, and by localized name, so a dropdown
                        // index refers to the unlocked subset, not to AllMaps.
                        mapList.Add(mapDef.DisplayName.ToLocalized());
                    }
                }

                m_mapDropdown.InitList(mapList, "Map");

                int mapIndexToSet = 0;

                if(mapList != null)
                {
                    for (int i = 0; i < mapList.Count; ++i)
                    {
                        // Matched by localized display name. If the preset's map is not among the
                        // unlocked names, the first entry, index 0, is selected.
                        if (mapList[i] == preset.Map.DisplayName.ToLocalized())
                        {
                            mapIndexToSet = i;
                            break;
                        }
                    }

                    m_mapDropdown.SelectedOption = mapIndexToSet;
                }
            }
        }

        if (resetOverrideControls)
        {
            foreach (var entry in _uiTabs)
            {
                foreach (var item in entry.Content.UIItems)
                {
                    // Matches the settings asset name against the enum member's name. Every other
                    // control is set to the value just copied into the custom preset.
                    switch(item.SettingsItem.name)
                    {
                        // Except tech and achievements
                        case nameof(EGameModeSettingType.General_NoScanRequirements): break;
                        
                        default:
                            item.SelectOption(customModePreset.Preset.GetValue(item.SettingsItem));
                            break;
                    }
                }
            }
        }
    }

    public void UpdateSelectedPresetName()
    {
        bool isInStandardPreset = _uiPresetButtons[_selectedPresetButton].IsCustom == false;
        // Only the standard preset at button index 2 shows the override counter. For every other
        // button the label is hidden.
        bool isAlienLifeActive = isInStandardPreset && _selectedPresetButton == 2;

        m_activeOptionsLabel.gameObject.SetActive(isAlienLifeActive);
        m_selectedPresetName.text = SelectedPreset.DisplayName.ToLocalized();

        if(isAlienLifeActive)
        {
            int count = 0;
            var preset = _uiPresetButtons.ElementAt(_selectedPresetButton).Preset;
            var gameSettingsSaveInfo = preset.ConvertToGameSettingsSaveInfo();

            foreach (var saveInfo in gameSettingsSaveInfo)
            {
                var item = GameModeItem.FindItem(saveInfo.definitionName);

                if (item == null)
                {
                    Debug.LogError($"[NewGameUI] Preset Button '{name}' has unregistered GameOption '{saveInfo.definitionName}'");
                    continue;
                }

                var defInt = item.DefaultValue;

                // Counts only entries whose value differs from the item's default. For example, 4
                // entries with 1 at its default show "[3 settings active]". Unregistered names are
                // logged and left out of the count.
                if (saveInfo.value != defInt)
                {
                    count++;
                }
            }

            m_activeOptionsLabel.text = string.Format(ACTIVE_OVERRIDES_COUNT, count);
        }
    }

    public void SetMap(LevelDefinition overrideMap)
    {
        _selectedMap = overrideMap;

        // Set map dropdown selection
        m_mapDropdown.SelectedOption = UnlockedMaps.IndexOf(overrideMap);

        // Update main menu save state so that save points are created with the selected map.
        _mainMenuUI.SetSelectedLevelDefinition(_selectedMap);

        UpdateSelectedSettingsMapPreview();
    }

    /// <summary>
    /// Requires _selectedMap to be set, since the name and image are read from it directly.
    /// </summary>
    public void UpdateSelectedSettingsMapPreview()
    {
        m_selectedMapName.text = _selectedMap.DisplayName.ToLocalized();
        m_selectedMapImage.sprite = _selectedMap.MapImageSettingsScreen;
    }

    public GameModePreset GetCustomModePreset()
    {
        // Get settings overrides from selected custom preset
        var customModePreset = _uiPresetButtons.ElementAt(_uiPresetButtons.Count - 1).Preset;

        return customModePreset;
    }

    public LevelDefinition GetCustomModeMap()
    {
        return _selectedMap;
    }

    /// <summary>
    /// Appends the custom preset's settings to the caller's list. Unlike OnClickStartGameButton,
    /// presetId here is the raw button index even when the custom button is selected.
    /// </summary>
    public void GetOverridesFromSelectedSettings(List<SaveState.GameModeSettingSaveInfo> settingsOverride, out int presetId, out LevelDefinition levelToUse, out bool isPresetModified)
    {
        GameModePreset customModePreset = GetCustomModePreset();

        isPresetModified = IsPresetModified();

        if (customModePreset != null)
        {
            customModePreset.ConvertToGameSettingsSaveInfo(settingsOverride);
        }

        presetId = _selectedPresetButton;
        levelToUse = GetCurrentMap();
    }

    /// <summary>
    /// The custom button uses the map chosen through SetMap or the map dropdown. Standard presets
    /// use the map stored in the preset.
    /// </summary>
    public LevelDefinition GetCurrentMap() => IsInCustomMode
                                                ? GetCustomModeMap()
                                                : SelectedPreset.Map;
}

#pragma warning restore CS0618 // Type or member is obsolete
