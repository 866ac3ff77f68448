/*
 * Boots the game to its main menu, then drives FlowManager between the menu and game scenes,
 * running ten 0.02 second frames after each request so a load can finish before scenes, events,
 * music and saves are checked. Listeners added to the game's EventSystem stay registered, so each
 * test clears the list for the event it heard. Tests that change FlowManager fields or settings
 * set them back at the end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class FlowTests
{
    static FlowManager BootToMenu() => Session.BootToMenu();

    /// <summary>
    /// A load is requested only when the screen differs, so the callback is dropped if the screen
    /// is already shown; the ten frames run either way.
    /// </summary>
    static void LoadScreen(FlowManager.ScreenType screen, Action callback = null)
    {
        if (FlowManager.instance.currentScreen != screen)
        {
            FlowManager.LoadScreen(screen, callback);
        }
        for (int frame = 0; frame < 10; frame++)
        {
            Engine.Frame(0.02f);
        }
    }

    /// <summary>
    /// Collects the args of every raise of the event; the listener is never removed here.
    /// </summary>
    static List<object> Listen(EVENT eventType)
    {
        var raised = new List<object>();
        EventSystem.current.AddListener(eventType, (sender, args) => raised.Add(args));
        return raised;
    }

    static bool Loaded(string sceneName) => SceneManager.GetSceneByName(sceneName).isLoaded;

    [Fact]
    public void FlowManagerComesUpWithTheMenuAndLoadScreenGoesToTheGameSceneAndBack()
    {
        FlowManager flow = BootToMenu();
        Assert.Equal(FlowManager.ScreenType.MainMenu, flow.currentScreen);
        Assert.NotNull(flow._audioManager._audioDefines);
        Assert.Same(flow._inputHandler, InputHandler.instance);
        Assert.False(flow.titleMusic.IsNull);
        // GameLoadStatus is read from the mood manager's environment event and is 0 on the menu.
        MoodManager.INSTANCE.any.environmentEvent.eventInstance.getParameterByName("GameLoadStatus", out float loadStatus);
        Assert.Equal(0f, loadStatus);

        var finished = Listen(EVENT.FinishedLoadingScreen);
        bool calledBack = false;
        int calledBackAgain = 0;
        // A request made while another load to the same screen is running is dropped: its callback
        // never runs, and FinishedLoadingScreen is raised once, with Game as its value.
        FlowManager.LoadScreen(FlowManager.ScreenType.Game, () => calledBack = true);
        FlowManager.LoadScreen(FlowManager.ScreenType.Game, () => calledBackAgain++);
        LoadScreen(FlowManager.ScreenType.Game);
        Assert.True(calledBack);
        Assert.Equal(0, calledBackAgain);
        Assert.Single(finished);
        Assert.True(Loaded(FlowManager.GAME_SCENE_NAME));
        Assert.False(Loaded(FlowManager.MAIN_MENU_SCENE_NAME));
        Assert.NotNull(Player.instance);
        Assert.Equal(FlowManager.ScreenType.Game, ((IEventParams<FlowManager.ScreenType>)finished[0]).value);

        // The music is stopped first to show that returning to the menu starts it again; the same
        // FlowManager survives both scene changes.
        flow.titleMusic.Stop();
        LoadScreen(FlowManager.ScreenType.MainMenu);
        Assert.True(Loaded(FlowManager.MAIN_MENU_SCENE_NAME));
        Assert.False(Loaded(FlowManager.GAME_SCENE_NAME));
        Assert.Same(flow, FlowManager.instance);
        Assert.True(flow.titleMusic.IsPlaying);
        EventSystem.current.listeners[EVENT.FinishedLoadingScreen].Clear();
    }

    [Fact]
    public void TheTitleMusicPlaysOnTheFirstMainMenu()
    {
        FlowManager earlier = BootToMenu();
        // With the first FlowManager destroyed, the next boot makes a new one whose first menu
        // starts the title music.
        UnityEngine.Object.Destroy(earlier.gameObject);
        FlowManager flow = BootToMenu();
        Assert.NotSame(earlier, flow);
        Assert.True(flow.titleMusic.IsPlaying);
    }

    [Fact]
    public void QuitToMainMenuSavesOnlyASinglePlayerGameWhenAskedAndAnnouncesTheClosingScreen()
    {
        BootToMenu();
        var closing = new List<object>();
        EventSystem.current.AddListener(EVENT.SpecificScreenClosing, (sender, args) => closing.Add(sender));
        // The start button always begins a single-player game; the flag is then overwritten, so
        // QuitToMainMenu(true) sees false in the first pass and true in the second. Only the
        // second pass leaves a cloud save.
        foreach (bool singlePlayer in new[] { false, true })
        {
            MainMenuUI.instance.newGameUI.m_startGameButton.onClick.Invoke();
            LoadScreen(FlowManager.ScreenType.Game);
            Assert.True(FlowManager.isSinglePlayerGame);
            Player.instance.data.saveState.name = "quit test";
            FlowManager.isSinglePlayerGame = singlePlayer;

            FlowManager.QuitToMainMenu(true);
            Assert.Equal(singlePlayer, Platform.cloudSaves.ListCloudSaves().Contains("quit test"));
            LoadScreen(FlowManager.ScreenType.MainMenu);
            Assert.Equal(FlowManager.ScreenType.MainMenu, FlowManager.instance.currentScreen);
            Assert.True(Loaded(FlowManager.MAIN_MENU_SCENE_NAME) && !Loaded(FlowManager.GAME_SCENE_NAME));
            // Deleting the save keeps the next pass's Contains check from finding a leftover copy.
            Platform.cloudSaves.DeleteCloudSave("quit test");
        }
        // Each quit raises SpecificScreenClosing with the Game screen as sender, two in all.
        Assert.Equal(new object[] { FlowManager.ScreenType.Game, FlowManager.ScreenType.Game }, closing);
        EventSystem.current.listeners[EVENT.SpecificScreenClosing].Clear();
    }

    [Fact]
    public void TheHostsSaveArrivesInChunksAndLoadsOnTheLastOneWhileALaterCopyIsRefused()
    {
        FlowManager flow = BootToMenu();
        string whole = SaveState.SerializeObject(new SaveState { name = "hosted", day = 4, worldSettings = { new SaveState.WorldSettingSaveInfo() } });
        // The last chunk takes the remainder: a 100-character save splits into 33, 33 and 34.
        int third = whole.Length / 3;
        string[] chunks = { whole.Substring(0, third), whole.Substring(third, third), whole.Substring(2 * third) };

        // Each chunk comes with its index and the total; until the last one arrives nothing is
        // loaded and the call returns false.
        Assert.False(flow.LoadInitialSaveDataFromServer(chunks[0], 0, 3));
        Assert.False(flow.LoadInitialSaveDataFromServer(chunks[1], 1, 3));
        Assert.Null(flow._saveToLoad);
        // The last chunk completes the save, which is kept in memory, clears the stored parts and
        // returns true; a chunk sent afterwards is refused.
        Assert.True(flow.LoadInitialSaveDataFromServer(chunks[2], 2, 3));
        Assert.Equal(4, flow._saveToLoad.day);
        Assert.True(flow._saveToLoad.inRAM);
        Assert.Empty(flow.partialMessages);
        Assert.False(flow.LoadInitialSaveDataFromServer(chunks[0], 0, 3));

        // These frames let the received save load the game scene, which does not count as single
        // player.
        for (int frame = 0; frame < 10; frame++)
        {
            Engine.Frame(0.02f);
        }
        Assert.True(Loaded(FlowManager.GAME_SCENE_NAME));
        Assert.False(FlowManager.isSinglePlayerGame);
        LoadScreen(FlowManager.ScreenType.MainMenu);
        // Returning to the menu and clearing _saveToLoad leave no hosted save for the tests that
        // follow.
        flow._saveToLoad = null;
    }

    [Fact]
    public void ADemoBuildFolderHidesTheMultiplayerEntry()
    {
        BootToMenu();
        Assert.True(MainMenuUI.instance.multiplayerButton.activeSelf);

        // The title files go in a Build folder under the working directory and are read by the
        // next boot; the folder is deleted straight after, before the checks run.
        Directory.CreateDirectory("Build");
        File.WriteAllLines(Path.Combine("Build", ReplayIO.TITLE_FILE), new[] { "Demo" });
        File.WriteAllLines(Path.Combine("Build", ReplayIO.TITLE_GUID_FILE), new[] { EncryptionUtility.SHAHash("Game") });
        var changed = Listen(EVENT.ShowMultiplayerSettingChanged);
        FlowManager flow = BootToMenu();
        Directory.Delete("Build", true);
        // Reading them hides the multiplayer button, turns showMultiplayerMenus off and raises
        // ShowMultiplayerSettingChanged once.
        Assert.False(MainMenuUI.instance.multiplayerButton.activeSelf);
        Assert.False(flow.showMultiplayerMenus);
        Assert.Single(changed);
        EventSystem.current.listeners[EVENT.ShowMultiplayerSettingChanged].Clear();
    }

    [Fact]
    public void LevelsAreFoundByNameAndTheLoadingScreenGetsOneOfTheLevelsPrompts()
    {
        FlowManager flow = BootToMenu();
        var alt = new LevelDefinition { name = "Alt", loadingScreenPrompts = new[] { "only prompt" } };
        flow.altLevels = new List<LevelDefinition> { alt };
        var prompts = Listen(EVENT.SetLoadingScreenLevelPrompt);

        // With no current level, no prompt is raised; SetCurrentLevelByName fails for a name no
        // level has and succeeds for Alt or the default level.
        flow.curLevel = null;
        flow.ShowLoadingScreenLevelInfo();
        Assert.Empty(prompts);
        Assert.False(flow.SetCurrentLevelByName("Missing"));
        Assert.True(flow.SetCurrentLevelByName("Alt"));
        // Alt has a single prompt, so the prompt picked must be that one.
        flow.ShowLoadingScreenLevelInfo();
        Assert.Equal("only prompt", ((IEventParams<string>)prompts[0]).value);
        Assert.True(flow.SetCurrentLevelByName(flow.defaultLevel.name));
        Assert.Same(flow.defaultLevel, flow.curLevel);

        var overrides = new List<SaveState.GameModeSettingSaveInfo>();
        // The override list is kept as the same object, along with the preset id and the modified
        // flag; the next call resets them to an empty list, -1 and false.
        flow.SetNewGameCustomSettings(overrides, 2, true);
        Assert.Same(overrides, flow._newGameSettingsOverride);
        Assert.Equal(2, flow._presetId);
        Assert.True(flow._isPresetModified);
        flow.SetNewGameCustomSettings(new List<SaveState.GameModeSettingSaveInfo>(), -1, false);
        flow.altLevels = new List<LevelDefinition>();
        EventSystem.current.listeners[EVENT.SetLoadingScreenLevelPrompt].Clear();
    }

    [Fact]
    public void CatAndVoiceTogglesOfTheOptionsTurnTheAmbienceOnAndOff()
    {
        FlowManager flow = BootToMenu();
        var rows = UnityEngine.Object.FindObjectOfType<SettingsTab>().options;
        Button cat = rows.First(row => row.setting == SettingsOptions.CatSounds).toggle.toggle;
        Button voice = rows.First(row => row.setting == SettingsOptions.VoiceSounds).toggle.toggle;
        // The event references are saved first because switching a sound off leaves its sources
        // null; the loop at the end puts them back.
        var cats = flow.CatSoundSources.Select(source => source.eventReference).ToArray();
        var voices = flow.VoiceSoundSources.Select(source => source.eventReference).ToArray();

        // The first click on each toggle turns the sounds on and their sources play. The second
        // turns them off, nulls the sources and stores CatSounds as 0, where 1 is the default
        // GetInt returns for a missing key.
        cat.onClick.Invoke();
        voice.onClick.Invoke();
        Assert.True(flow.CatSounds.activeSelf && flow.VoiceSounds.activeSelf);
        Assert.True(flow.CatSoundSources[0].IsPlaying && flow.CatSoundSources[1].IsPlaying && flow.VoiceSoundSources[1].IsPlaying);

        cat.onClick.Invoke();
        voice.onClick.Invoke();
        Assert.False(flow.CatSounds.activeSelf || flow.VoiceSounds.activeSelf);
        Assert.True(flow.CatSoundSources[1].IsNull && flow.VoiceSoundSources[0].IsNull);
        Assert.Equal(0, PlayerPrefs.GetInt("CatSounds", 1));
        for (int i = 0; i < cats.Length; i++)
        {
            flow.CatSoundSources[i].eventReference = cats[i];
            flow.VoiceSoundSources[i].eventReference = voices[i];
        }
    }
}
