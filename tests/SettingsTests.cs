using System.Collections.Generic;
using GPUInstancer;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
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
}
