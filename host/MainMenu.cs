/*
 * Builds the main menu screens in code, starting from a root object carrying MainMenuUI and
 * hanging every screen, popup and template under it. BuildNewGame and BuildOptions fill in the
 * new-game and options screens, while the load, friends and language parts are set up inline. The
 * helpers Button, Part, Rect, Dropdown, SettingsRow and Row are shared with the other Scenes
 * files. Every object comes from Rect, so each one has a RectTransform. Wiring is done by
 * assigning component fields and adding click listeners after each object is created.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        static void BuildMainMenuScreens()
        {
            // The root is created at the scene root; every later part hangs under it or under its
            // Prefabs child.
            var menu = Rect(null, "Main Menu").gameObject.AddComponent<MainMenuUI>();
            var prefabs = Child(menu.transform, "Prefabs");
            var popups = Part<GameplayUI>(menu, "Popups");
            // Confirm and Cancel close the same popup, passing true and false respectively.
            Button(popups, "Confirm", () => popups.ClosePopup(true));
            Button(popups, "Cancel", () => popups.ClosePopup(false));
            Part<ExtInputManager>(menu, "Input");
            // The tooltip's Canvas sits on a child of its own rather than on the tooltip object.
            Part<Canvas>(Part<ItemTooltipUI>(menu, "Tooltip"), "Canvas");
            menu.newGameUI = BuildNewGame(menu, prefabs);
            BuildOptions(menu);

            var load = Part<LoadReplayPopup>(menu, "Load Game");
            // MainMenuUI.instance is set at this point, after the new-game screen, the options
            // screen and the Load Game object have been built.
            MainMenuUI.instance = menu;
            load.savePrefab = Part<SaveDescriptionUI>(prefabs, "Save");
            load.savePrefab.xfm = Part<Image>(load.savePrefab, "Highlight").rectTransform;
            load.savePrefab.saveDateText = Part<TextMeshProUGUI>(load.savePrefab, "Date");
            load.savePrefab.version = Part<TextMeshProUGUI>(load.savePrefab, "Version");
            load.savePrefab.fileName = Part<TextMeshProUGUI>(load.savePrefab, "File Name");
            // Only the version and file name texts go into tmpsToRecolor; the date text is not in
            // that list.
            load.savePrefab.tmpsToRecolor = new List<TextMeshProUGUI> { load.savePrefab.version, load.savePrefab.fileName };
            load.savePrefab.validSaveColor = Color.white;
            load.savePrefab.invalidSaveColor = Color.red;
            load.savePrefab.gameObject.AddComponent<ReplayOption>();
            // The Delete button's click is bound to the template's own OpenDeleteSavePopup.
            Button(load.savePrefab, "Delete", load.savePrefab.OpenDeleteSavePopup);
            // This button sits on the menu root and calls the popup's ListSaves.
            Button(menu, "Load Game Button", load.ListSaves);

            var friends = Part<FriendsMenu>(menu, "Friends");
            // Friends starts inactive and is shown only by the Multiplayer button's listener
            // below.
            friends.gameObject.SetActive(false);
            friends.entryPrefab = Part<TechServerBrowserEntry>(prefabs, "Entry");
            friends.entryPrefab.JoinButton = Part<Button>(friends.entryPrefab, "Join");
            Part<TextMeshProUGUI>(friends.entryPrefab.JoinButton, "Label");
            menu.multiplayerButton = Button(menu, "Multiplayer", () => friends.gameObject.SetActive(true)).gameObject;

            Part<WordlistManager>(menu, "Wordlists");
            var languages = Part<TestChangeLang>(menu, "Languages");
            // Nine language codes are listed, in the order given.
            languages.langs = new List<string> { "en", "fr", "sv", "de", "ja", "zh-CN", "zh-TW", "it", "es" };
            languages.mainMenu = menu;
        }

        /// <summary>
        /// Builds the new-game screen with its entry and settings sub-screens and returns it for
        /// menu.newGameUI.
        /// </summary>
        static NewGameUI BuildNewGame(MainMenuUI menu, Transform prefabs)
        {
            var ui = Part<NewGameUI>(menu, "New Game");
            var entry = Part<EnableMaterialForScreen>(ui, "Entry");
            var settings = Part<EnableMaterialForScreen>(ui, "Settings");
            ui.m_screenEntry = entry.gameObject;
            ui.m_screenSettings = settings.gameObject;
            // settings.enableObjects has four entries, while entry.enableObjects below has three.
            settings.enableObjects = new[] { true, true, true, true };
            ui.m_startGameButton = Button(entry, "Start", ui.OnClickStartGameButton);
            ui.m_settingsButton = Button(entry, "Custom Settings", ui.OnClickSettingsButton);
            ui.m_closeScreenButton = Button(entry, "Close", ui.OnClickCloseMenu);
            ui.m_backToEntryButton = Button(settings, "Back", ui.OnClickBackToEntryScreen);
            ui.m_resetAllButton = Button(settings, "Reset All", ui.OnClickResetAllSettings);
            // The map dropdown has to be built before m_rows, because the map row reads its
            // openButton; built later, that value would still be null when the rows are made.
            ui.m_mapDropdown = Dropdown(entry, menu);
            ui.m_mapDropdown.OnSelection += ui.OnMapDropdownValueChanged;
            // Three rows are built: the preset row has no Selectable, the map row selects the
            // dropdown's open button, and the start row selects the start button.
            ui.m_rows = new[]
            {
                new NewGameUI.UIRow { SelectionIndicator = Child(entry.transform, "Preset Row").gameObject },
                new NewGameUI.UIRow { SelectionIndicator = Child(entry.transform, "Map Row").gameObject, Selectable = ui.m_mapDropdown.openButton },
                new NewGameUI.UIRow { SelectionIndicator = Child(entry.transform, "Start Row").gameObject, Selectable = ui.m_startGameButton }
            };
            entry.enableObjects = new[] { true, true, true };

            // Settings-row template: SettingsRow builds its children, and this code adds the item,
            // the listeners and the slider settings.
            var row = SettingsRow(prefabs, "Row");
            row.SettingsItem = new GameModeItem();
            row.m_mouseInteraction.clickEvent.AddListener(row.OnPlayerClick);
            row.m_settingsSlider.slider.onValueChanged.AddListener(row.m_settingsSlider.OnValueChange);
            row.m_settingsSlider.sliderStepMultiplier = 0.1f;
            ((RectTransform)row.m_settingsSlider.slider.transform).sizeDelta = new Vector2(200f, 20f);
            // Index 1 is the override toggle's "Text", which comes second in the array SettingsRow
            // builds, so this line depends on that order.
            row.m_graphicsToTint[1].GraphicsToTint.gameObject.AddComponent<LocalizedTextMeshProUGUI>();
            var panel = Part<GameSettingsUIContent>(prefabs, "Panel");
            panel.itemPrefab = row.gameObject;
            panel.subCategoryPrefab = Part<TextMeshProUGUI>(prefabs, "Sub Category").gameObject;
            ui.m_panelPrefab = panel.gameObject;
            var tab = Part<GameSettingsUITab>(prefabs, "Tab");
            tab.m_mouseInteraction = tab.gameObject.AddComponent<MouseInteraction>();
            tab.m_mouseInteraction.clickEvent.AddListener(tab.OnPlayerMouseClick);
            ui.m_tabPrefab = tab.gameObject;
            // Four tab entries are listed, all set to Offline.
            ui.m_gameSettingsTabs = new List<GameSettingsTab> { GameSettingsTab.Offline, GameSettingsTab.Offline, GameSettingsTab.Offline, GameSettingsTab.Offline };
            var card = Part<NewGameUIPresetButton>(prefabs, "Card");
            card.mouseInteraction = card.gameObject.AddComponent<MouseInteraction>();
            card.mouseInteraction.clickEvent.AddListener(card.OnPlayerMouseClick);
            ui.m_presetButtonPrefab = card.gameObject;
            return ui;
        }

        static void BuildOptions(MainMenuUI menu)
        {
            var options = Part<SettingsMenu>(menu, "Options");
            var tab = Part<SettingsTab>(options, "Tab");
            tab.mouseInteraction = tab.gameObject.AddComponent<MouseInteraction>();
            // Rows get a height of 40 and padding of 10, inside a 600 by 150 viewport whose
            // Content child holds them.
            tab.settingHeight = 40f;
            tab.settingPadding = 10f;
            tab.scrollViewport = Rect(tab.transform, "Viewport");
            tab.scrollViewport.sizeDelta = new Vector2(600f, 150f);
            tab._contentXfm = Rect(tab.scrollViewport, "Content");
            // Both toggle rows follow one pattern: a ToggleUI child, a button that calls its
            // Toggle, and a registered callback that forwards the on flag to FlowManager.
            var cat = Row(tab._contentXfm, SettingsOptions.CatSounds, GameSettingUI.SettingType.Toggle);
            cat.toggle = Part<ToggleUI>(cat, "Toggle");
            cat.toggle.toggle = Button(cat.toggle, "Button", cat.toggle.Toggle);
            cat.Register(SettingsOptions.CatSounds, (option, on) => FlowManager.SetCatSoundsMode(on));
            var voice = Row(tab._contentXfm, SettingsOptions.VoiceSounds, GameSettingUI.SettingType.Toggle);
            voice.toggle = Part<ToggleUI>(voice, "Toggle");
            voice.toggle.toggle = Button(voice.toggle, "Button", voice.toggle.Toggle);
            voice.Register(SettingsOptions.VoiceSounds, (option, on) => FlowManager.SetVoiceSoundsMode(on));
            // The music slider steps by 0.1 and enforces steps for the mouse; its Less and More
            // buttons step by -1 and +1.
            var music = Row(tab._contentXfm, SettingsOptions.MusicVolume, GameSettingUI.SettingType.Slider);
            music.slider = Part<SliderUI>(music, "Slider");
            music.slider.sliderStepMultiplier = 0.1f;
            music.slider.enforceStepsForMouse = true;
            music.slider.decrementButton = Button(music.slider, "Less", () => music.slider.StepValue(-1));
            music.slider.incrementButton = Button(music.slider, "More", () => music.slider.StepValue(1));
            music.Register(SettingsOptions.MusicVolume, SettingsMenu.SetMusicVolume);
            var quality = Row(tab._contentXfm, SettingsOptions.TerrainTextureQuality, GameSettingUI.SettingType.Dropdown);
            quality.dropdown = Dropdown(quality, menu);
            // Enum.GetNames lists the quality option names ordered by their underlying values.
            quality.dropdown.InitList(Enum.GetNames(typeof(TerrainTextureQualityOptions)), "Quality");
            quality.Register(SettingsOptions.TerrainTextureQuality, SettingsMenu.SetTerrainTextureQuality);
            Part<ButtonMappingsUI>(options, "Key Bindings");
            Part<ToggleKeyboardLayoutButton>(options, "Keyboard Layout");
        }

        static GameSettingsUIItem SettingsRow(Component parent, string name)
        {
            // Builds a row with a label, an override toggle with a Box image, and a slider with
            // value text. The tint array lists the label first and the override text second.
            var row = Part<GameSettingsUIItem>(parent, name);
            row.m_mouseInteraction = row.gameObject.AddComponent<MouseInteraction>();
            row.m_label = Part<TextMeshProUGUI>(row, "Label");
            row.m_overrideToggle = Part<ToggleUI>(row, "Override");
            row.m_overrideToggle.gameObject.AddComponent<MouseInteraction>();
            row.m_overrideToggle.m_uiComponents = new ToggleUI.UIComponents { graphics = new Graphic[] { Part<Image>(row.m_overrideToggle, "Box") } };
            row.m_settingsSlider = Part<SliderUI>(row, "Value");
            row.m_settingsSlider.slider = Part<Slider>(row.m_settingsSlider, "Slider");
            row.m_settingsSlider.valueText = Part<TextMeshProUGUI>(row.m_settingsSlider, "Value Text");
            row.m_graphicsToTint = new[]
            {
                new GameSettingsUIItem.GraphicToTint { GraphicsToTint = row.m_label },
                new GameSettingsUIItem.GraphicToTint { GraphicsToTint = Part<TextMeshProUGUI>(row.m_overrideToggle, "Text") }
            };
            return row;
        }

        static GameSettingUI Row(Component parent, SettingsOptions setting, GameSettingUI.SettingType type)
        {
            // Both the object name and Init use the enum member's name, for example "MusicVolume".
            var row = Part<GameSettingUI>(parent, setting.ToString());
            row.settingType = type;
            row.Init(setting.ToString());
            return row;
        }

        static DropdownUI Dropdown(Component parent, MainMenuUI menu)
        {
            // The ordering parent is the menu root, and the cast holds because that root was built
            // by Rect. The option template is built inactive, with offsetEntry set to -30.
            var dropdown = Part<DropdownUI>(parent, "Dropdown");
            dropdown.orderingTransformParent = (RectTransform)menu.transform;
            dropdown.listParent = Rect(dropdown.transform, "List");
            dropdown.listOptionPrefab = Part<DropdownOptionUI>(dropdown, "Option");
            dropdown.listOptionPrefab.gameObject.SetActive(false);
            dropdown.listOptionPrefab.text = Part<TextMeshProUGUI>(dropdown.listOptionPrefab, "Text");
            dropdown.offsetEntry = -30f;
            dropdown.openButton = Button(dropdown, "Open", dropdown.OnPressOpenListButton);
            return dropdown;
        }

        static Button Button(Component parent, string name, UnityAction onClick)
        {
            // The listener is added once the button exists, and the button is returned so callers
            // can store it.
            var button = Part<Button>(parent, name);
            button.onClick.AddListener(onClick);
            return button;
        }

        /// <summary>
        /// Adds T to a new RectTransform child of parent named name and returns that component.
        /// </summary>
        static T Part<T>(Component parent, string name) where T : Component => Rect(parent.transform, name).gameObject.AddComponent<T>();

        static RectTransform Rect(Transform parent, string name)
        {
            // Adding a RectTransform to a new GameObject replaces its Transform. SetParent with
            // worldPositionStays false keeps the default local position, rotation and scale under
            // the parent. A null parent leaves the object at the scene root.
            var rect = new GameObject(name).AddComponent<RectTransform>();
            rect.SetParent(parent, false);
            return rect;
        }
    }
}
