/*
 * Tests the options menu and the new-game screen through their own UI components. These include
 * dropdowns, sliders and toggles, option rows stored in PlayerPrefs, the settings tab's layout and
 * scrolling, and game-mode presets with their per-row overrides. Each test boots to the main menu.
 * Option finds an options row by its SettingsOptions value, and NewGameScreen wraps the new-game
 * UI and restores global state when it is disposed. Tests that change PlayerPrefs, preset items or
 * level locks set them back when they finish, often in finally blocks, because these stores
 * outlast a single test.
 */
using System.Collections.Generic;
using System.Linq;
using GPUInstancer;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class SettingsTests
{
    static MainMenuUI BootToMenu()
    {
        Session.BootToMenu();
        return MainMenuUI.instance;
    }

    /// <summary>
    /// Clicks the popup button with this child name, such as "Confirm" or "Cancel"; SaveTests also
    /// uses it.
    /// </summary>
    internal static void Answer(string button) => GameplayUI._instance.transform.Find(button).GetComponent<Button>().onClick.Invoke();

    /// <summary>
    /// Finds the row in the first SettingsTab; First throws if no row has this setting.
    /// </summary>
    static GameSettingUI Option(SettingsOptions setting) => Object.FindObjectOfType<SettingsTab>().options.First(row => row.setting == setting);

    [Fact]
    public void DropdownWrapsClampsAndReportsTheClickedOption()
    {
        BootToMenu();
        var dropdown = Option(SettingsOptions.TerrainTextureQuality).dropdown;
        // The terrain quality dropdown has two options, and the second sits 30 units below the
        // first.
        Assert.Equal(2, dropdown.options.Count);
        Assert.Equal(-30f, dropdown.options[1].transform.localPosition.y);

        // An index beyond the options is not kept: it becomes -1 with an empty label.
        dropdown.SelectedOption = 5;
        Assert.Equal(-1, dropdown.SelectedOption);
        Assert.Equal("", dropdown.selectedValueLabel.text);

        // StepSelection wraps around: +1 from option 1 of two gives 0, and -1 from 0 gives 1
        // ("Low").
        dropdown.SelectedOption = 1;
        dropdown.StepSelection(1);
        Assert.Equal(0, dropdown.SelectedOption);
        dropdown.StepSelection(-1);
        Assert.Equal(1, dropdown.SelectedOption);
        Assert.Equal("Low", dropdown.selectedValueLabel.text);

        var picked = new List<string>();
        // OnSelection gets the index and the text of the clicked option; the click also closes the
        // list and clears the static OpenDropdown.
        dropdown.OnSelection = (index, value) => picked.Add(index + ":" + value);
        dropdown.openButton.onClick.Invoke();
        Assert.Same(dropdown, DropdownUI.OpenDropdown);
        dropdown.options[0].clickEvent.Invoke();
        Assert.Equal(new List<string> { "0:High" }, picked);
        Assert.False(dropdown.ShowingOptions);
        Assert.Null(DropdownUI.OpenDropdown);
    }

    [Fact]
    public void OpeningASecondDropdownLeavesOneOpen()
    {
        var first = BootToMenu().newGameUI.m_mapDropdown;
        var second = Option(SettingsOptions.TerrainTextureQuality).dropdown;
        // Opens the map dropdown; setting the second dropdown is asserted to close it, since
        // OpenDropdown tracks a single open dropdown.
        first.ToggleList();
        second.Set(0);
        Assert.False(first.ShowingOptions);
        second.ToggleList();
        Assert.Same(second, DropdownUI.OpenDropdown);
        second.Hide();
        Assert.Null(DropdownUI.OpenDropdown);
    }

    [Fact]
    public void SliderStepsClampsAndShowsAPercentage()
    {
        BootToMenu();
        var slider = Option(SettingsOptions.MusicVolume).slider;
        var changes = new List<float>();
        slider.OnChange += changes.Add;

        // From 0.5 one increment gives 0.6, so a step is 0.1, and the text shows it as a
        // percentage.
        slider.Set(0.5f);
        slider.incrementButton.onClick.Invoke();
        Assert.Equal(0.6f, slider.slider.value, 3);
        Assert.Equal("60%", slider.valueText.text);
        // Five more clicks would pass 1, but the value clamps at 1. The count of 7 is one change
        // from Set plus one for each of the six clicks.
        for (int i = 0; i < 5; i++)
        {
            slider.incrementButton.onClick.Invoke();
        }
        Assert.Equal(1f, slider.slider.value);
        Assert.Equal(7, changes.Count);

        slider.showValueOutOfMaxFormat = true;
        slider.slider.maxValue = 4f;
        // SetWithoutNotify updates the value and the text but raises no change, so the count stays
        // at 7.
        slider.SetWithoutNotify(2f);
        Assert.Equal("8", slider.valueText.text);
        Assert.Equal(7, changes.Count);
    }

    [Fact]
    public void OptionRowsAreSavedToPlayerPrefsAndReadBack()
    {
        BootToMenu();
        var voice = Option(SettingsOptions.VoiceSounds);
        var music = Option(SettingsOptions.MusicVolume);
        var quality = Option(SettingsOptions.TerrainTextureQuality);
        // The voice sound sources' event references are captured here so the loop at the end can
        // write them back.
        var sources = FlowManager.instance.VoiceSoundSources.Select(source => source.eventReference).ToArray();
        int changed = 0;
        System.Action onChanged = () => changed++;
        EventSystem.current.AddListener(EVENT.TerrainTextureQualityChanged, onChanged);

        // Clicking the toggle stores 1 under "VoiceSounds". SetWithoutNotify then changes only the
        // UI, so RefreshValueFromPlayerPrefs reads the stored 1 back and the toggle turns on
        // again.
        voice.toggle.toggle.onClick.Invoke();
        Assert.Equal(1, PlayerPrefs.GetInt("VoiceSounds", 0));
        voice.toggle.SetWithoutNotify(false);
        voice.RefreshValueFromPlayerPrefs();
        Assert.True(voice.toggle.IsOn);

        // The stored 0.4 wins over the 0 set without notifying, and the music event's volume is
        // also set to 0.4.
        music.slider.Set(0.4f);
        music.slider.SetWithoutNotify(0f);
        music.RefreshValueFromPlayerPrefs();
        Assert.Equal(0.4f, music.slider.slider.value);
        MusicManager.instance.musicEvent.getVolume(out float volume);
        Assert.Equal(0.4f, volume);

        // Picking option 1 stores Low and raises TerrainTextureQualityChanged exactly once; a
        // later refresh undoes the unsaved change to option 0.
        quality.dropdown.openButton.onClick.Invoke();
        quality.dropdown.options[1].clickEvent.Invoke();
        Assert.Equal(TerrainTextureQualityOptions.Low, PlayerPrefsUtils.GetVariantSetting<TerrainTextureQualityOptions>(SettingsOptions.TerrainTextureQuality));
        Assert.Equal(1, changed);
        quality.dropdown.SelectedOption = 0;
        quality.RefreshValueFromPlayerPrefs();
        Assert.Equal(1, quality.dropdown.SelectedOption);

        // Selecting music clears voice's highlight, and SettingsMenu keeps the selected row.
        voice.Select();
        music.Select();
        Assert.Equal(0f, voice.selectionCG.alpha);
        Assert.Equal(1f, music.selectionCG.alpha);
        Assert.Same(music, Object.FindObjectOfType<SettingsMenu>().selectedOption);

        // Sets the toggle, the music volume and the terrain quality to values that later tests
        // start from.
        voice.toggle.toggle.onClick.Invoke();
        music.slider.Set(1f);
        quality.OnDropDownChange(0, "High");
        EventSystem.current.RemoveListener(EVENT.TerrainTextureQualityChanged, onChanged);
        for (int i = 0; i < sources.Length; i++)
        {
            FlowManager.instance.VoiceSoundSources[i].eventReference = sources[i];
        }
    }

    [Fact]
    public void ASettingsTabIsSelectedByItsClickSizesItsContentAndItsScrollbarSelectsARow()
    {
        BootToMenu();
        var tab = Object.FindObjectOfType<SettingsTab>();
        tab.mouseInteraction.OnPointerClick(null);
        Assert.True(tab.selected && tab.selectedCG.gameObject.activeSelf);
        var rows = tab.options;
        // Two rows fit without scrolling, so the scrollbar is hidden; with all rows the content is
        // 200 high and the scrollbar is shown.
        tab.RefreshLayout(rows.Take(2).ToArray());
        Assert.False(tab.scrollbar.gameObject.activeSelf);
        tab.RefreshLayout(rows);
        Assert.Equal(200f, tab._contentXfm.rect.height);
        Assert.True(tab.scrollbar.gameObject.activeSelf);

        // The scrollbar value maps to rows from top to bottom: 1 selects row 0, 2/3 selects row 1,
        // 1/3 selects row 2 and 0 selects row 3.
        for (int row = 0; row < 4; row++)
        {
            tab.scrollbar.value = 1f - row / 3f;
            Assert.Equal(row, tab.optionSelectedInt);
            Assert.Equal(1f, tab.options[row].selectionCG.alpha);
        }

        tab.SetFirstSelected();
        Assert.Equal(0f, tab.scrollbar.value);
    }

    [Fact]
    public void AfterARestartTheOptionsTabIsLaidOutAndItsRowsShowTheStoredValues()
    {
        (int cat, float music, int quality) = (PlayerPrefs.GetInt("CatSounds", 0), PlayerPrefs.GetFloat("MusicVolume", 0f), PlayerPrefs.GetInt("TerrainTextureQuality", 0));
        PlayerPrefs.SetInt("CatSounds", 1);
        PlayerPrefs.SetFloat("MusicVolume", 0.3f);
        PlayerPrefs.SetInt("TerrainTextureQuality", 1);
        BootToMenu();
        var tab = Object.FindObjectOfType<SettingsTab>();
        Assert.True(Option(SettingsOptions.CatSounds).toggle.IsOn);
        Assert.Equal(0.3f, Option(SettingsOptions.MusicVolume).slider.slider.value);
        Assert.Equal(1, Option(SettingsOptions.TerrainTextureQuality).dropdown.SelectedOption);
        // The layout and the selected row are already in place straight after booting, without any
        // click on the tab.
        Assert.Equal(200f, tab._contentXfm.rect.height);
        Assert.True(tab.scrollbar.gameObject.activeSelf);
        Assert.Equal(1f, tab.options[3].selectionCG.alpha);
        PlayerPrefs.SetInt("CatSounds", cat);
        PlayerPrefs.SetFloat("MusicVolume", music);
        PlayerPrefs.SetInt("TerrainTextureQuality", quality);
    }

    [Fact]
    public void ATerrainQualityChosenInTheOptionsIsAppliedToTheGamesTerrain()
    {
        BootToMenu();
        DropdownUI quality = Option(SettingsOptions.TerrainTextureQuality).dropdown;
        quality.openButton.onClick.Invoke();
        // Choosing option 1 (Low) before the game starts makes the terrain chunks use the
        // low-quality material of lookup entry 0.
        quality.options[1].clickEvent.Invoke();
        Session.Start();
        VoxelandSettingsUpdater updater = Object.FindObjectOfType<VoxelandSettingsUpdater>();
        Assert.Same(updater.materialQualitySettings.materialLookup[0].lowQualityMaterial, updater.voxeland.settings.VOXELAND_CHUNK_MATERIAL);
        Session.End();
        // Looked up again after the session ends, then set back to option 0.
        quality = Option(SettingsOptions.TerrainTextureQuality).dropdown;
        quality.openButton.onClick.Invoke();
        quality.options[0].clickEvent.Invoke();
    }

    [Fact]
    public void SettingsListScrollsOnlyWhenTheRowLeavesTheViewport()
    {
        BootToMenu();
        var tab = Object.FindObjectOfType<SettingsTab>();
        var row = (RectTransform)tab.options[1].transform;
        // A row 40 units high at y 20 lies inside the viewport, so the content stays put; at y
        // -150 it is outside the viewport, and the content scrolls.
        row.sizeDelta = new Vector2(300f, 40f);

        row.localPosition = new Vector3(0f, 20f, 0f);
        tab.UpdateScrollViewPosition(row);
        Assert.Equal(0f, tab._contentXfm.anchoredPosition.y);

        row.localPosition = new Vector3(0f, -150f, 0f);
        tab.UpdateScrollViewPosition(row);
        Assert.NotEqual(0f, tab._contentXfm.anchoredPosition.y);
    }

    [Fact]
    public void OptionsHoldTheKeyBindingsAndTheKeyboardLayoutButton()
    {
        var options = BootToMenu().GetComponentInChildren<SettingsMenu>();
        Assert.NotNull(options.GetComponentInChildren<ButtonMappingsUI>().buttonMappingSets);
        var layout = options.GetComponentInChildren<ToggleKeyboardLayoutButton>();
        Assert.NotNull(layout.controlMapper);
        Assert.NotNull(layout.buttonText);
    }

    [Fact]
    public void PresetOverridesAndSavedValuesBecomeTheRuntimeValues()
    {
        var settings = GameModeSetting.instance;
        var creative = settings.Presets.Find(preset => preset.name == "Creative");
        var saved = new List<SaveState.GameModeSettingSaveInfo> { new SaveState.GameModeSettingSaveInfo { definitionName = "World_OrePerVoxel", value = 7f } };
        // The Creative preset's overrides are merged with the saved values: the saved 7 ore per
        // voxel is used, a setting neither one touches (blast drill cooldown) keeps 30, and with
        // no preset no-scan stays off.
        var values = settings.CreateInstanceSettings(creative, saved).Values;

        Assert.True(values[(int)EGameModeSettingType.General_NoScanRequirements].BoolValue);
        Assert.Equal(0.25f, values[(int)EGameModeSettingType.General_CraftingCostMultiplier].FloatValue);
        Assert.Equal(7, values[(int)EGameModeSettingType.World_OrePerVoxel].IntValue);
        Assert.Equal(30, values[(int)EGameModeSettingType.Machines_BlastDrillCooldownTime].IntValue);
        Assert.False(settings.CreateInstanceSettings(null, null).Values[(int)EGameModeSettingType.General_NoScanRequirements].BoolValue);
    }

    /// <summary>
    /// Field initializers run before the constructor body, so the menu is booted and the old
    /// globals are captured before SaveState.instance is replaced with a fresh one. Dispose returns
    /// to the main menu if a test started a game, giving the scene 10 frames to load, and then
    /// restores the captured values.
    /// </summary>
    sealed class NewGameScreen : System.IDisposable
    {
        public readonly MainMenuUI menu = BootToMenu();
        public readonly FlowManager flow = FlowManager.instance;
        readonly bool wasSinglePlayer = FlowManager.isSinglePlayerGame;
        readonly MouseInteraction oldHover = ItemTooltipUI.currentMouseInteraction;
        readonly SaveState oldSave = SaveState.instance;

        public NewGameScreen()
        {
            SaveState.instance = new SaveState();
        }

        public NewGameUI ui => menu.newGameUI;

        /// <summary>
        /// Searches every tab's rows by setting name; First throws if no row has that name.
        /// </summary>
        public GameSettingsUIItem Row(string name) => ui._uiTabs.SelectMany(tab => tab.Content.UIItems).First(row => row.SettingsItem.name == name);

        public void Press(string name) => ui.m_screenSettings.transform.Find(name).GetComponent<Button>().onClick.Invoke();

        public void Dispose()
        {
            if (flow.currentScreen != FlowManager.ScreenType.MainMenu)
            {
                FlowManager.LoadScreen(FlowManager.ScreenType.MainMenu);
                for (int frame = 0; frame < 10; frame++)
                {
                    Engine.Frame(0.02f);
                }
            }
            FlowManager.isSinglePlayerGame = wasSinglePlayer;
            ItemTooltipUI.currentMouseInteraction = oldHover;
            SaveState.instance = oldSave;
        }
    }

    [Fact]
    public void NewGameScreenStartsTheGameWithThePickedCardMapAndRows()
    {
        using var screen = new NewGameScreen();
        var ui = screen.ui;
        Assert.Equal(new[] { "General", "World", "Player", "Machines" }, ui._uiTabs.Select(tab => tab.Content.Category));
        Assert.Equal(new[] { 4, 2, 2, 3 }, ui._uiTabs.Select(tab => tab.Content.UIItems.Count));
        Assert.Equal(new[] { "Progression", "Fun", "Costs" }, ui._uiTabs[0].Content._subCategoryHeaders.Select(header => header.Item2));
        Assert.Equal(new[] { "Standard", "Creative", "AlienLife", "Custom" }, ui._uiPresetButtons.Select(card => card.name));

        screen.menu.ChangeScreen(MainMenuUI.EScreen.New);
        // Clicking Creative and then Custom starts the custom card from Creative's overrides,
        // which is why the final list holds no-scan and infinite ore next to the edited cost.
        ui._uiPresetButtons[1].mouseInteraction.OnPointerClick(null);
        ui._uiPresetButtons[3].mouseInteraction.OnPointerClick(null);
        Assert.Equal(new[] { "Valley", "Alien World" }, ui.m_mapDropdown.options.Select(option => option.text.text));
        ui.m_mapDropdown.openButton.onClick.Invoke();
        // Picking the second map sets the level to Map_AlienWorld; the dropdown is then set back
        // to Valley.
        ui.m_mapDropdown.options[1].clickEvent.Invoke();
        Assert.Equal("Map_AlienWorld", screen.flow.curLevel.name);
        ui.m_mapDropdown.openButton.onClick.Invoke();
        ui.m_mapDropdown.options[0].clickEvent.Invoke();

        ui.m_settingsButton.onClick.Invoke();
        Assert.Equal(MainMenuUI.EScreen.NewCustom, screen.menu.CurrentScreen);
        ui._uiTabs[1].Tab.m_mouseInteraction.OnPointerClick(null);
        Assert.Equal(1, ui.GetSelectedTabIndex());
        ui._uiTabs[0].Tab.m_mouseInteraction.OnPointerClick(null);
        var cost = screen.Row("General_CraftingCostMultiplier");
        cost.m_settingsSlider.slider.value = 0.5f;
        Assert.Equal("50%", cost.m_settingsSlider.valueText.text);
        // The cost change makes three active overrides, as counted by the label.
        cost.m_mouseInteraction.OnPointerClick(null);
        ui.ShowPresetOverrideState();
        Assert.Equal("[3 settings active]", ui.m_activeOptionsLabel.text);
        screen.Press("Back");
        Assert.Equal(MainMenuUI.EScreen.New, screen.menu.CurrentScreen);

        // Cleared first, so that the later assertion shows that starting the game sets it.
        FlowManager.isSinglePlayerGame = false;
        ui.m_startGameButton.onClick.Invoke();
        Assert.False(screen.menu.gameObject.activeSelf);
        for (int frame = 0; frame < 10; frame++)
        {
            Engine.Frame(0.02f);
        }
        Assert.True(SceneManager.GetSceneByName(FlowManager.GAME_SCENE_NAME).isLoaded);
        Assert.True(FlowManager.isSinglePlayerGame);
        Assert.Equal("Map_Valley", screen.flow.curLevel.name);
        Assert.Equal(new[] { "General_NoScanRequirements=1", "World_InfiniteOre=1", "General_CraftingCostMultiplier=0.5" },
            screen.flow._newGameSettingsOverride.Select(entry => entry.definitionName + "=" + entry.value));
        // The override list is handed on as the same instance, not a copy.
        Assert.Same(screen.flow._newGameSettingsOverride, SaveState.instance.gameModeSettings);
    }

    [Fact]
    public void TabNavigationSkipsDisabledTabsAndStopsWhenNoneIsEnabled()
    {
        using var screen = new NewGameScreen();
        var ui = screen.ui;
        var navigator = ui.m_screenSettings.GetComponent<EnableMaterialForScreen>();
        // The flags mark which tabs can be chosen. Going +1 from tab 0 skips tab 1 and lands on 2;
        // going +1 again skips tab 3 and wraps to 0.
        navigator.enableObjects = new[] { true, false, true, false };
        ui.SelectTab(0);
        ui.NavigateSettingsTab(1);
        Assert.Equal(2, ui.GetSelectedTabIndex());
        ui.NavigateSettingsTab(1);
        Assert.Equal(0, ui.GetSelectedTabIndex());

        // With no tab selected and none enabled, navigating leaves the index at -1.
        ui._uiTabs[0].Tab.SetIsSelected(false);
        navigator.enableObjects = new bool[4];
        ui.NavigateSettingsTab(-1);
        Assert.Equal(-1, ui.GetSelectedTabIndex());
    }

    [Fact]
    public void CustomSettingsCopyTheCardCountTheOverridesAndResetToThePreset()
    {
        using var screen = new NewGameScreen();
        var ui = screen.ui;
        ui._uiPresetButtons[2].OnPlayerMouseClick();
        Assert.Equal("[2 settings active]", ui.m_activeOptionsLabel.text);

        // Opening the settings from Creative asks first; confirming copies Creative's values into
        // the rows (cost 0.25) and keeps the Valley map.
        ui._uiPresetButtons[1].OnPlayerMouseClick();
        ui.m_settingsButton.onClick.Invoke();
        Answer("Confirm");
        Assert.Equal(0.25f, screen.Row("General_CraftingCostMultiplier").GetValue());
        Assert.Equal("Map_Valley", screen.flow.curLevel.name);

        ui._uiPresetButtons[3].OnPlayerMouseClick();
        ui.ShowPresetOverrideState();
        Assert.Equal("[3 settings active]", ui.m_activeOptionsLabel.text);
        // Reset All, once confirmed, empties the custom preset and puts every row back to its
        // default (1 for cost, 4 for ore), and the active-settings label is hidden.
        ui.m_resetAllButton.onClick.Invoke();
        Answer("Confirm");
        Assert.Empty(ui.GetCustomModePreset().Settings);
        Assert.Equal(1f, screen.Row("General_CraftingCostMultiplier").GetValue());
        Assert.Equal(4f, screen.Row("World_OrePerVoxel").GetValue());
        ui.ShowPresetOverrideState();
        Assert.False(ui.m_activeOptionsLabel.gameObject.activeSelf);
    }

    [Fact]
    public void RowsRoundAndShowValuesByTheirFormatAndPlaceTheDefaultMarker()
    {
        using var screen = new NewGameScreen();
        var cost = screen.Row("General_CraftingCostMultiplier");
        // The value is rounded to three decimals (1.2344 becomes 1.234) and shown as a whole
        // percentage.
        cost.SelectOption(1.2344f);
        Assert.Equal(1.234f, cost.GetValue());
        Assert.Equal("123%", cost.m_settingsSlider.valueText.text);
        Assert.Equal(-75f, cost.m_settingsSliderDefaultValue.localPosition.x);

        var cooldown = screen.Row("Machines_BlastDrillCooldownTime");
        cooldown.SelectOption(40f);
        Assert.Equal("40s", cooldown.m_settingsSlider.valueText.text);
        Assert.False(screen.Row("General_NoQuests").m_settingsSliderDefaultValue.gameObject.activeSelf);
    }

    [Fact]
    public void RowColoursFollowSelectionAndAnOverriddenSwitchIsEditable()
    {
        using var screen = new NewGameScreen();
        screen.ui._uiPresetButtons[3].OnPlayerMouseClick();
        var row = screen.Row("General_NoQuests");
        row.SetIsInteractable(true);
        Assert.Equal(ColorLib.TextColor, row.m_label.color);
        row.SetIsSelected(true);
        Assert.Equal(ColorLib.COLOR_OPENLORE_HIGHLIGHTED, row.m_label.color);

        // Turning the override on makes the row's slider interactable; turning it off locks it
        // again.
        row.SetIsOverrideOn(true);
        Assert.True(row.IsOverrideActive);
        Assert.True(row.m_settingsSlider.slider.interactable);
        row.SetIsOverrideOn(false);
        Assert.False(row.m_settingsSlider.slider.interactable);

        var cost = screen.Row("General_CraftingCostMultiplier");
        cost.SetIsInteractable(true);
        cost.SetIsOverrideOn(true);
        cost.m_settingsSlider.slider.value = 0.5f;
        cost.SetIsSelected(true);
        // Selecting the row after the edit keeps the edited 0.5.
        Assert.Equal(0.5f, cost.GetValue());
    }

    [Fact]
    public void OnTheOfflineTabARowStartsOverriddenUnlessItsLockIsOpenOrItIsAToggleBeforeTheMapSettingsAndARowWithHotbarItemsIsLocked()
    {
        using var screen = new NewGameScreen();
        LevelDefinition alien = GameModeSetting.instance.MapsToSelectFrom.Find(map => map.name == "Map_AlienWorld");
        // Puts a progression lock on CatSounds and gives NoScanRequirements two hotbar items; the
        // finally block removes both.
        screen.Row("General_CatSounds").SettingsItem.ProgressionLockedByCode = "Map_Valley";
        screen.Row("General_NoScanRequirements").SettingsItem.Hotbar_Items_Total = 2;
        try
        {
            // Opens the custom settings and confirms the popup, then runs 0.1 s so the rows are
            // refreshed.
            screen.ui.OnClickSettingsButton();
            GameplayUI._instance.ClosePopup(true);
            Session.Run(0.1f);
            GameSettingsUIItem scans = screen.Row("General_NoScanRequirements");
            // The row with hotbar items is forced on at its default value and locked, and its
            // toggle is greyed.
            Assert.True(scans.IsOverrideOn);
            Assert.False(scans.IsInteractable);
            Assert.Equal(scans.GetDefaultValue(out _), scans.m_settingsSlider.slider.value);
            Assert.Equal(Color.grey, scans.m_overrideToggle.m_uiComponents.graphics[0].color);
            // Selects a row and runs 0.1 s so its override state and toggle are updated before the
            // caller checks them.
            GameSettingsUIItem Selected(string name)
            {
                GameSettingsUIItem row = screen.Row(name);
                row.SetIsSelected(true);
                Session.Run(0.1f);
                return row;
            }

            GameSettingsUIItem cost = Selected("General_CraftingCostMultiplier");
            Assert.True(cost.IsOverrideOn);
            Assert.False(cost.m_overrideToggle.gameObject.activeSelf);
            Assert.Equal(Color.white, cost.m_overrideToggle.m_uiComponents.graphics[0].color);
            // CatSounds' lock code is Map_Valley, and with that lock open the row does not start
            // overridden.
            Assert.False(Selected("General_CatSounds").IsOverrideOn);

            // Locking the alien map leaves NoQuests not overridden and shows its override toggle.
            alien.IsUnlocked = false;
            GameSettingsUIItem quests = Selected("General_NoQuests");
            Assert.False(quests.IsOverrideOn);
            Assert.True(quests.m_overrideToggle.gameObject.activeSelf);
        }
        finally
        {
            alien.IsUnlocked = true;
            screen.Row("General_CatSounds").SettingsItem.ProgressionLockedByCode = null;
            screen.Row("General_NoScanRequirements").SettingsItem.Hotbar_Items_Total = 0;
        }
    }

    [Fact]
    public void HoveringARowBehindAClosedProgressionLockShowsTheTooltipAndLeavingItHidesIt()
    {
        using var screen = new NewGameScreen();
        GameSettingsUIItem quests = screen.Row("General_NoQuests");
        // Locks the row behind Map_Canyon so that hovering it shows the lock tooltip; the finally
        // block removes the lock.
        quests.SettingsItem.ProgressionLockedByCode = "Map_Canyon";
        ItemTooltipUI tooltip = screen.menu.GetComponentInChildren<ItemTooltipUI>(true);
        Canvas canvas = tooltip.GetComponentInChildren<Canvas>(true);
        try
        {
            quests.OnPlayerMouseEnter();
            Assert.True(tooltip.gameObject.activeSelf && canvas.enabled);
            quests.OnPlayerMouseExit();
            Assert.False(tooltip.gameObject.activeSelf || canvas.enabled);
            quests.OnPlayerMouseEnter();
            Assert.True(tooltip.gameObject.activeSelf && canvas.enabled);
            // Hovering a row without a lock hides the tooltip again.
            screen.Row("General_CatSounds").OnPlayerMouseEnter();
            Assert.False(tooltip.gameObject.activeSelf);
        }
        finally
        {
            quests.SettingsItem.ProgressionLockedByCode = null;
        }
    }

    [Fact]
    public void ARowsSliderTakesItsItemsLimitsLabelsValueTextAndTemplateAndStepsMinMiddleMaxWhenTheItemSaysSo()
    {
        GameModeItem item = GameModeItem.FindItem("General_CraftingCostMultiplier");
        // The item is changed before NewGameScreen builds the rows, so the slider takes these
        // labels; the using sits inside try so the screen is disposed before the item is restored.
        item.SliderLabel_Min = "Cheap";
        item.SliderLabel_Max = "Costly";
        item.SliderLabel_Neutral = "Normal";
        item.SkipLeftRightNavAmongOtherValuesThanMinMinMidMaxDefault = true;
        try
        {
            using var screen = new NewGameScreen();
            GameSettingsUIItem cost = screen.Row("General_CraftingCostMultiplier");
            SliderUI slider = cost.m_settingsSlider;
            SliderUI ore = screen.Row("World_OrePerVoxel").m_settingsSlider;
            Assert.Equal(new[] { "Cheap", "Costly", "Normal", "1", "10" }, new[] { slider.minLabel.text, slider.maxLabel.text, slider.SliderTickLabel.text, ore.minLabel.text, ore.maxLabel.text });
            Assert.False(slider.SliderTickLabel.enabled);
            Assert.True(slider.valueText.enabled);

            // With the skip flag set, stepping from 1 goes to 1.125 and then to 2, not by the
            // usual step.
            slider.SetWithoutNotify(1f);
            slider.StepValue(1);
            Assert.Equal(1.125f, slider.slider.value);
            slider.StepValue(1);
            Assert.Equal(2f, slider.slider.value);
            // The override is a format string around the percentage text, so 0.5 shows as "x50%".
            item.SliderDisplayValueOverride = "x{0}";
            cost.SelectOption(0.5f);
            Assert.Equal("x50%", slider.valueText.text);
        }
        finally
        {
            item.SliderLabel_Min = item.SliderLabel_Max = item.SliderLabel_Neutral = item.SliderDisplayValueOverride = null;
            item.SkipLeftRightNavAmongOtherValuesThanMinMinMidMaxDefault = null;
        }
    }

    [Fact]
    public void ACardDescribesItsPresetByItsHintAndResettingTheCustomSettingsClearsTheLiveGameSettings()
    {
        using var screen = new NewGameScreen();
        var ui = screen.ui;
        ui._uiPresetButtons[1].OnPlayerMouseClick();
        Assert.Equal("No scanning, cheap crafting and ore that never runs out.", ui.m_selectedModeDescription.text);

        // Adds an override to the fresh SaveState from NewGameScreen; confirming Reset All must
        // clear this live list as well.
        SaveState.instance.gameModeSettings.Add(new SaveState.GameModeSettingSaveInfo { definitionName = "World_OrePerVoxel", value = 7f });
        ui._uiPresetButtons[3].OnPlayerMouseClick();
        ui.m_settingsButton.onClick.Invoke();
        ui.m_resetAllButton.onClick.Invoke();
        GameplayUI._instance.ClosePopup(true);
        Assert.Empty(SaveState.instance.gameModeSettings);
    }
}
