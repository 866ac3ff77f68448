using System.Collections.Generic;
using System.IO;
using System.Linq;
using GPUInstancer;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.SceneManagement;
using Xunit;

public class SettingsTests
{
    static DropdownUI NewDropdown(params string[] entries)
    {
        var panel = new GameObject("Panel").AddComponent<RectTransform>();
        var dropdown = new GameObject("Dropdown").AddComponent<DropdownUI>();
        dropdown.gameObject.AddComponent<RectTransform>().SetParent(panel, false);
        dropdown.orderingTransformParent = new GameObject("Canvas").AddComponent<RectTransform>();
        var option = new GameObject("Option").AddComponent<DropdownOptionUI>();
        option.gameObject.AddComponent<RectTransform>();
        dropdown.listOptionPrefab = option;
        dropdown.offsetEntry = -30f;
        dropdown.InitList(new List<string>(entries), "Entry");
        return dropdown;
    }

    [Fact]
    public void DropdownWrapsClampsAndReportsTheClickedOption()
    {
        var dropdown = NewDropdown("Low", "Medium", "High");
        Assert.Equal(3, dropdown.options.Count);
        Assert.Equal(-60f, dropdown.options[2].transform.localPosition.y);

        dropdown.SelectedOption = 5;
        Assert.Equal(-1, dropdown.SelectedOption);
        Assert.Equal("", dropdown.selectedValueLabel.text);

        dropdown.SelectedOption = 2;
        dropdown.StepSelection(1);
        Assert.Equal(0, dropdown.SelectedOption);
        dropdown.StepSelection(-1);
        Assert.Equal(2, dropdown.SelectedOption);
        Assert.Equal("High", dropdown.selectedValueLabel.text);

        var picked = new List<string>();
        dropdown.OnSelection = (index, value) => picked.Add(index + ":" + value);
        dropdown.ToggleList();
        Assert.Same(dropdown, DropdownUI.OpenDropdown);
        dropdown.options[1].clickEvent.Invoke();
        Assert.Equal(new List<string> { "1:Medium" }, picked);
        Assert.False(dropdown.ShowingOptions);
        Assert.Null(DropdownUI.OpenDropdown);
    }

    [Fact]
    public void OpeningASecondDropdownLeavesOneOpen()
    {
        var first = NewDropdown("A", "B");
        var second = NewDropdown("C", "D");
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
        var slider = new GameObject("Slider").AddComponent<SliderUI>();
        slider.sliderStepMultiplier = 0.25f;
        slider.enforceStepsForMouse = true;
        var changes = new List<float>();
        slider.OnChange = changes.Add;

        slider.Set(0.5f);
        slider.StepValue(1);
        Assert.Equal(0.75f, slider.slider.value);
        Assert.Equal("75%", slider.valueText.text);
        slider.StepValue(1);
        slider.StepValue(1);
        Assert.Equal(1f, slider.slider.value);
        Assert.Equal(new List<float> { 0.5f, 0.75f, 1f, 1f }, changes);

        slider.showValueOutOfMaxFormat = true;
        slider.slider.maxValue = 4f;
        slider.SetWithoutNotify(2f);
        Assert.Equal("8", slider.valueText.text);
        Assert.Equal(4, changes.Count);

        var toggle = new GameObject("Toggle").AddComponent<ToggleUI>();
        bool? toggled = null;
        toggle.OnToggle = state => toggled = state;
        toggle.Toggle();
        Assert.True(toggle.IsOn && toggle.active.activeSelf && toggled == true);
    }

    [Fact]
    public void OptionRowsAreSavedToPlayerPrefsAndReadBack()
    {
        var menu = new GameObject("Settings Menu").AddComponent<SettingsMenu>();

        var toggleRow = new GameObject("Bloom Row").AddComponent<GameSettingUI>();
        toggleRow.settingType = GameSettingUI.SettingType.Toggle;
        toggleRow.toggle = new GameObject("Toggle").AddComponent<ToggleUI>();
        toggleRow.Init("Bloom");
        var seen = new List<string>();
        toggleRow.Register(SettingsOptions.TerrainTextureQuality, (SettingsOptions option, bool on) => seen.Add(option + "=" + on));
        toggleRow.toggle.Set(true);
        Assert.Equal(1, PlayerPrefs.GetInt("Bloom", 0));
        toggleRow.toggle.SetWithoutNotify(false);
        toggleRow.RefreshValueFromPlayerPrefs();
        Assert.True(toggleRow.toggle.IsOn);
        Assert.Equal(new List<string> { "TerrainTextureQuality=True", "TerrainTextureQuality=True" }, seen);

        var sliderRow = new GameObject("Volume Row").AddComponent<GameSettingUI>();
        sliderRow.settingType = GameSettingUI.SettingType.Slider;
        sliderRow.slider = new GameObject("Slider").AddComponent<SliderUI>();
        sliderRow.Init("Volume");
        sliderRow.Register(SettingsOptions.AnisotropicTextures, (SettingsOptions option, float value) => { });
        sliderRow.slider.Set(0.4f);
        sliderRow.slider.SetWithoutNotify(0f);
        sliderRow.RefreshValueFromPlayerPrefs();
        Assert.Equal(0.4f, sliderRow.slider.slider.value);

        var dropdownRow = new GameObject("Quality Row").AddComponent<GameSettingUI>();
        dropdownRow.settingType = GameSettingUI.SettingType.Dropdown;
        dropdownRow.dropdown = NewDropdown("Low", "High");
        dropdownRow.Init("Quality");
        string picked = null;
        dropdownRow.Register(SettingsOptions.VoxelTerrainMeshQuality, (SettingsOptions option, string value) => picked = value);
        dropdownRow.dropdown.options[1].clickEvent.Invoke();
        Assert.Equal("High", picked);
        dropdownRow.dropdown.SelectedOption = 0;
        dropdownRow.RefreshValueFromPlayerPrefs();
        Assert.Equal(1, dropdownRow.dropdown.SelectedOption);

        toggleRow.Select();
        sliderRow.Select();
        Assert.Equal(0f, toggleRow.selectionCG.alpha);
        Assert.Equal(1f, sliderRow.selectionCG.alpha);
        Assert.Same(sliderRow, menu.selectedOption);
    }

    static SettingsTab NewTab(int rows)
    {
        var tab = new GameObject("Tab").AddComponent<SettingsTab>();
        tab.settingHeight = 40f;
        tab.settingPadding = 10f;
        tab.scrollViewport.sizeDelta = new Vector2(300f, 200f);
        var options = new GameSettingUI[rows];
        for (int i = 0; i < rows; i++)
        {
            options[i] = new GameObject("Row " + i).AddComponent<GameSettingUI>();
        }
        tab.RefreshLayout(options);
        return tab;
    }

    [Fact]
    public void SettingsListSizesItsContentAndMapsTheScrollbarToARow()
    {
        var tab = NewTab(8);
        Assert.Equal(400f, tab._contentXfm.rect.height);
        Assert.True(tab.scrollbar.gameObject.activeSelf);
        Assert.False(NewTab(4).scrollbar.gameObject.activeSelf);

        for (int row = 0; row < 8; row++)
        {
            tab.SetSelectedCarat(row);
            tab.ForceLayoutUpdateFromScrollbar();
            Assert.Equal(row, tab.optionSelectedInt);
            Assert.Equal(1f, tab.options[row].selectionCG.alpha);
        }

        tab.SetFirstSelected();
        Assert.Equal(0f, tab.scrollbar.value);
    }

    [Fact]
    public void SettingsListScrollsOnlyWhenTheRowLeavesTheViewport()
    {
        var tab = NewTab(8);
        var row = tab.options[1].gameObject.AddComponent<RectTransform>();
        row.sizeDelta = new Vector2(300f, 40f);
        row.SetParent(tab._contentXfm, false);

        row.localPosition = new Vector3(0f, 20f, 0f);
        tab.UpdateScrollViewPosition(row);
        Assert.Equal(0f, tab._contentXfm.anchoredPosition.y);

        row.localPosition = new Vector3(0f, -150f, 0f);
        tab.UpdateScrollViewPosition(row);
        Assert.NotEqual(0f, tab._contentXfm.anchoredPosition.y);
    }

    [Fact]
    public void BloomAndAmbientOcclusionFollowTheStoredSettings()
    {
        var go = new GameObject("Post Processing");
        go.SetActive(false);
        var settings = go.AddComponent<PostProcessingSettings>();
        settings.postProcessingVolume = go.AddComponent<PostProcessVolume>();
        var bloom = new Bloom();
        var occlusion = new AmbientOcclusion();
        settings.postProcessingVolume.profile.settings.Add(bloom);
        settings.postProcessingVolume.profile.settings.Add(occlusion);

        PlayerPrefsUtils.TrySetInt("Bloom", 1);
        PlayerPrefsUtils.TrySetInt("AmbientOcclusion", 0);
        go.SetActive(true);
        Engine.Frame(0.02f);
        Assert.True(bloom.active);
        Assert.False(occlusion.active);

        PlayerPrefsUtils.TrySetInt("Bloom", 0);
        settings.OnBloomChanged();
        Assert.False(bloom.active);
    }

    [Fact]
    public void LodDitheringFollowsTheStoredSettingOnRefresh()
    {
        PlayerPrefsUtils.TrySetInt(PlayerPrefsKeys.VTBG_LODDITHERING, 1);
        var updater = new GameObject("GPUI").AddComponent<GPUISettingsUpdater>();
        updater.manager = updater.gameObject.AddComponent<GPUInstancerPrefabManager>();
        Engine.Frame(0.02f);
        Assert.Equal(TransitionType.FadeTransition, updater.manager.transitionType);

        PlayerPrefsUtils.TrySetInt(PlayerPrefsKeys.VTBG_LODDITHERING, 0);
        EventSystem.current.NotifyListeners(EVENT.RefreshSettings, null);
        Assert.Equal(TransitionType.DoNotTransition, updater.manager.transitionType);

        Object.DestroyImmediate(updater.gameObject);
        PlayerPrefsUtils.TrySetInt(PlayerPrefsKeys.VTBG_LODDITHERING, 1);
        EventSystem.current.NotifyListeners(EVENT.RefreshSettings, null);
        Assert.Equal(TransitionType.DoNotTransition, updater.manager.transitionType);
    }

    [Fact]
    public void MaterialQualityLooksUpEitherSideOfAPair()
    {
        var high = new Material { name = "Terrain High" };
        var low = new Material { name = "Terrain Low" };
        var data = new VoxelandMaterialQualitySettingsData
        {
            materialLookup = new[] { new VoxelandMaterialQualitySettingsData.VoxelandMaterialLookup { highQualityMaterial = high, lowQualityMaterial = low } }
        };
        Assert.Same(low, data.GetQualityMaterial(high, false));
        Assert.Same(high, data.GetQualityMaterial(low, true));
        Assert.Null(data.GetQualityMaterial(new Material { name = "Rock" }, true));
    }

    [Fact]
    public void PresetOverridesAndSavedValuesBecomeTheRuntimeValues()
    {
        var settings = GameModeSetting.instance;
        var creative = settings.Presets.Find(preset => preset.name == "Creative");
        var saved = new List<SaveState.GameModeSettingSaveInfo> { new SaveState.GameModeSettingSaveInfo { definitionName = "World_OrePerVoxel", value = 7f } };
        var values = settings.CreateInstanceSettings(creative, saved).Values;

        Assert.True(values[(int)EGameModeSettingType.General_NoScanRequirements].BoolValue);
        Assert.Equal(0.25f, values[(int)EGameModeSettingType.General_CraftingCostMultiplier].FloatValue);
        Assert.Equal(7, values[(int)EGameModeSettingType.World_OrePerVoxel].IntValue);
        Assert.Equal(30, values[(int)EGameModeSettingType.Machines_BlastDrillCooldownTime].IntValue);
        Assert.False(settings.CreateInstanceSettings(null, null).Values[(int)EGameModeSettingType.General_NoScanRequirements].BoolValue);
    }

    [Fact]
    public void PlayerPresetIsSavedAndReadBackFromThePresetsFolder()
    {
        var settings = GameModeSetting.instance.Presets.Find(preset => preset.name == "Creative").ConvertToGameSettingsSaveInfo();
        GameModePlayerPresetManager.Save("Test Preset", settings);
        string path = GameModePlayerPresetManager.GetPath("Test Preset");
        Assert.Equal(GameModePlayerPresetManager.FOLDER, Path.GetFileName(Path.GetDirectoryName(path)));

        var loaded = GameModePlayerPresetManager.Load("Test Preset");
        File.Delete(path);
        Assert.Equal("Test Preset", loaded._name);
        Assert.Equal(settings.Select(entry => entry.definitionName + "=" + entry.value), loaded.Settings.Select(entry => entry.definitionName + "=" + entry.value));
    }

    static T Child<T>(Component parent, string name) where T : Component
    {
        var child = new GameObject(name).AddComponent<T>();
        child.transform.SetParent(parent.transform, false);
        return child;
    }

    sealed class NewGameScreen : System.IDisposable
    {
        public readonly MainMenuUI menu;
        public readonly NewGameUI ui;
        public readonly FlowManager flow;
        readonly GameplayUI popups = new GameObject("Popups").AddComponent<GameplayUI>();
        readonly GameplayUI oldPopups = GameplayUI._instance;
        readonly MainMenuUI oldMenu = MainMenuUI.instance;
        readonly bool wasSinglePlayer = FlowManager.isSinglePlayerGame;
        readonly MouseInteraction oldHover = ItemTooltipUI.currentMouseInteraction;
        readonly SaveState oldSave = SaveState.instance;

        public NewGameScreen()
        {
            Host.Program.Boot();
            for (int frame = 0; frame < 2000 && !SceneManager.GetSceneByName(FlowManager.MAIN_MENU_SCENE_NAME).isLoaded; frame++)
            {
                Engine.Frame(0.02f);
            }
            flow = FlowManager.instance;
            GameplayUI._instance = popups;
            SaveState.instance = new SaveState();

            var root = new GameObject("Main Menu");
            root.SetActive(false);
            var prefabs = Child<Transform>(root.transform, "Prefabs");
            prefabs.gameObject.SetActive(false);
            var row = Child<RectTransform>(prefabs, "Row").gameObject.AddComponent<GameSettingsUIItem>();
            row.m_mouseInteraction = row.gameObject.AddComponent<MouseInteraction>();
            row.m_overrideToggle = Child<ToggleUI>(row, "Toggle");
            row.m_overrideToggle.gameObject.AddComponent<MouseInteraction>();
            row.m_settingsSlider = Child<SliderUI>(row, "Slider");
            row.m_settingsSlider.slider.gameObject.AddComponent<RectTransform>().sizeDelta = new Vector2(200f, 20f);
            row.m_settingsSlider.valueText.gameObject.AddComponent<RectTransform>();
            row.m_graphicsToTint = new[]
            {
                new GameSettingsUIItem.GraphicToTint { GraphicsToTint = row.m_label },
                new GameSettingsUIItem.GraphicToTint { GraphicsToTint = Child<TextMeshProUGUI>(row.m_overrideToggle, "Text") }
            };
            var panel = Child<GameSettingsUIContent>(prefabs, "Panel");
            panel.itemPrefab = row.gameObject;

            menu = root.AddComponent<MainMenuUI>();
            ui = menu.newGameUI = Child<NewGameUI>(root.transform, "New Game");
            ui.m_tabPrefab = Child<GameSettingsUITab>(prefabs, "Tab").gameObject;
            ui.m_gameSettingsTabs = Enumerable.Repeat(GameSettingsTab.Multiplayer, 4).ToList();
            ui.m_panelPrefab = panel.gameObject;
            ui.m_presetButtonPrefab = Child<NewGameUIPresetButton>(prefabs, "Card").gameObject;
            ui.m_mapDropdown = NewDropdown();
            ui.m_rows = new[] { new NewGameUI.UIRow { SelectionIndicator = new GameObject("Row") } };
            root.SetActive(true);
            Engine.Frame(0.02f);
            Object.DestroyImmediate(prefabs.gameObject);
        }

        public GameSettingsUIItem Row(string name) => ui._uiTabs.SelectMany(tab => tab.Content.UIItems).First(row => row.SettingsItem.name == name);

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
            Object.DestroyImmediate(menu.gameObject);
            Object.DestroyImmediate(popups.gameObject);
            GameplayUI._instance = oldPopups;
            MainMenuUI.instance = oldMenu;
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
        ui._uiPresetButtons[1].OnPlayerMouseClick();
        ui._uiPresetButtons[3].OnPlayerMouseClick();
        Assert.Equal(new[] { "Valley", "Alien World" }, ui.m_mapDropdown.options.Select(option => option.text.text));
        ui.OnMapDropdownValueChanged(1, "Alien World");
        Assert.Equal("Map_AlienWorld", ui.GetCurrentMap().name);
        ui.OnMapDropdownValueChanged(0, "Valley");

        ui.OnClickSettingsButton();
        Assert.Equal(MainMenuUI.EScreen.NewCustom, screen.menu.CurrentScreen);
        var cost = screen.Row("General_CraftingCostMultiplier");
        cost.SelectOption(0.5f);
        cost.OnPlayerClick();
        ui.ShowPresetOverrideState();
        Assert.Equal("[3 settings active]", ui.m_activeOptionsLabel.text);

        FlowManager.isSinglePlayerGame = false;
        ui.OnClickStartGameButton();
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
        Assert.Same(screen.flow._newGameSettingsOverride, SaveState.instance.gameModeSettings);
    }

    [Fact]
    public void TabNavigationSkipsDisabledTabsAndStopsWhenNoneIsEnabled()
    {
        using var screen = new NewGameScreen();
        var ui = screen.ui;
        var navigator = ui.m_screenSettings.AddComponent<EnableMaterialForScreen>();
        navigator.enableObjects = new[] { true, false, true, false };
        ui.SelectTab(0);
        ui.NavigateSettingsTab(1);
        Assert.Equal(2, ui.GetSelectedTabIndex());
        ui.NavigateSettingsTab(1);
        Assert.Equal(0, ui.GetSelectedTabIndex());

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

        ui._uiPresetButtons[1].OnPlayerMouseClick();
        ui.OnClickSettingsButton();
        GameplayUI._instance.ClosePopup(true);
        Assert.Equal(0.25f, screen.Row("General_CraftingCostMultiplier").GetValue());
        Assert.Equal("Map_Valley", screen.flow.curLevel.name);

        ui._uiPresetButtons[3].OnPlayerMouseClick();
        ui.ShowPresetOverrideState();
        Assert.Equal("[3 settings active]", ui.m_activeOptionsLabel.text);
        ui.OnClickResetAllSettings();
        GameplayUI._instance.ClosePopup(true);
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

        row.SetIsOverrideOn(true);
        Assert.True(row.IsOverrideActive);
        Assert.True(row.m_settingsSlider.slider.interactable);
        row.SetIsOverrideOn(false);
        Assert.False(row.m_settingsSlider.slider.interactable);
    }
}
