/*
 * Drives the game through its real menus and frame loop to check saving from end to end: a session
 * is started, played, quit to the main menu, and its row on the load screen is then inspected,
 * loaded and deleted. The helpers build raw save blobs, step the engine a set number of frames,
 * and open the load popup to find a save's row by its file name. The tests share global state,
 * such as the weather setting, the cloud save store and FlowManager's pending save. Each test
 * therefore deletes its save and clears _saveToLoad before it ends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class SaveTests
{
    /// <summary>
    /// Builds the two blobs a cloud save holds: the serialized SaveState under "save" and the JSON
    /// metadata under FileCloudSaveMgr.MetadataBlob. A test can then write a save with any version,
    /// playtime and custom flag without playing. Day is fixed at 3.
    /// </summary>
    static Dictionary<string, byte[]> SaveBlobs(string worldName, string version, float playtime, bool custom)
    {
        var metadata = new SaveState.SaveMetadata { gameVersion = version, playtime = playtime, isCustomGame = custom };
        return new Dictionary<string, byte[]>
        {
            { "save", Encoding.UTF8.GetBytes(SaveState.SerializeObject(new SaveState { name = worldName, day = 3 })) },
            { FileCloudSaveMgr.MetadataBlob, Encoding.UTF8.GetBytes(JsonUtility.ToJson(metadata)) }
        };
    }

    /// <summary>
    /// Scene loads and menu changes finish over several frames, so this steps count frames of 0.02
    /// s each and returns whichever main menu instance exists afterwards. For example, 20 frames is
    /// 0.4 s of game time.
    /// </summary>
    static MainMenuUI Frames(int count)
    {
        for (int frame = 0; frame < count; frame++)
        {
            Engine.Frame(0.02f);
        }
        return MainMenuUI.instance;
    }

    static SaveDescriptionUI OpenLoadScreen(MainMenuUI menu, string save)
    {
        menu.transform.Find("Load Game Button").GetComponent<Button>().onClick.Invoke();
        // Single throws if no row, or more than one row, shows this file name.
        return menu.GetComponentInChildren<LoadReplayPopup>().GetComponentsInChildren<SaveDescriptionUI>().Single(row => row.fileName.text == save);
    }

    [Fact]
    public void ANewGameSavedByThePauseMenusQuitIsListedWithItsPlaytimeLoadedWithItsMachinesAndDeleted()
    {
        Session.Start();
        string save = Player.instance.data.saveState.name;
        var weather = SettingsMap.instance.GetSettingOfType<WeatherSetting>();
        // Set to 3 before playing so that it goes into the save.
        weather.value = 3;
        MachineTests.Build("Assembler", 0, recipe: 701);
        // 61 seconds of play is what makes the row's playtime read "0h 01m" below.
        Session.Run(61f, 1f);
        HudTests.Press(RewiredConsts.Action.PauseMenu);
        Array.Find(MenuSystem.menus[MenuType.Pause].GetComponentsInChildren<Button>(), b => b.name == "Quit to Main Menu").onClick.Invoke();
        MainMenuUI menu = Frames(20);
        // Resetting the weather before loading means the 3 asserted after the load can only have
        // come from the save.
        weather.value = 0;

        SaveDescriptionUI row = OpenLoadScreen(menu, save);
        Assert.Equal(Application.version, row.version.text);
        Assert.Equal(0f, row.invalidSaveMask.alpha);
        Assert.Equal("0h 01m", row.playtimeText.text);
        // Hovers the row and holds Backspace for one frame; the assertions that follow expect this
        // to load the hovered save in single player.
        row.OnPointerEnter(null);
        Input.SetKey(KeyCode.Backspace, true);
        Frames(1);
        Input.SetKey(KeyCode.Backspace, false);
        Frames(20);
        Assert.True(SceneManager.GetSceneByName(FlowManager.GAME_SCENE_NAME).isLoaded);
        Assert.True(FlowManager.isSinglePlayerGame);
        Assert.Equal(save, Player.instance.data.saveState.name);
        Assert.Equal(3, weather.value);
        // The Assembler built at the origin before saving must be back after the load.
        Assert.True(MachineManager.Instance.TryGetMachineAt(Vector3Int.zero, out _));

        Session.End();
        row = OpenLoadScreen(MainMenuUI.instance, save);
        row.transform.Find("Delete").GetComponent<Button>().onClick.Invoke();
        SettingsTests.Answer("Confirm");
        Frames(1);
        Assert.DoesNotContain(save, Platform.cloudSaves.ListCloudSaves());
        // Unity's overloaded equality makes a destroyed row compare equal to null, so this checks
        // that the delete removed the row from the list.
        Assert.True(row == null);
        weather.value = 0;
        // Clears the pending save so that a later session does not load it.
        FlowManager.instance._saveToLoad = null;
    }

    [Fact]
    public void ACreativeGameLoadedAfterAStandardGameRunsOnItsPresetAndMinesByIt()
    {
        Session.BootToMenu();
        NewGameUI ui = MainMenuUI.instance.newGameUI;
        MainMenuUI.instance.ChangeScreen(MainMenuUI.EScreen.New);
        // Card 1 is the Creative preset, going by the card order asserted in SettingsTests.
        ui._uiPresetButtons[1].mouseInteraction.OnPointerClick(null);
        ui.m_startGameButton.onClick.Invoke();
        Frames(20);
        string save = Player.instance.data.saveState.name;
        HudTests.Press(RewiredConsts.Action.PauseMenu);
        Array.Find(MenuSystem.menus[MenuType.Pause].GetComponentsInChildren<Button>(), b => b.name == "Quit to Main Menu").onClick.Invoke();
        Frames(20);
        // A standard session is started and ended between quitting and loading, so the Creative
        // values checked below must come from the save and not from the last game played.
        Session.Start();
        Session.End();

        OpenLoadScreen(MainMenuUI.instance, save).OnPointerClick(null);
        Frames(20);
        GameModeSetting modes = GameModeSetting.instance;
        // A 0.25 crafting cost and infinite ore are the Creative preset's values, as
        // PresetOverridesAndSavedValuesBecomeTheRuntimeValues also asserts.
        Assert.Equal(0.25f, modes.GetValue(modes.FindItem("General_CraftingCostMultiplier")));
        Assert.True(GameData.infiniteOre);
        Session.End();
        Platform.cloudSaves.DeleteCloudSave(save);
        FlowManager.instance._saveToLoad = null;
    }

    [Fact]
    public void ASaveOfAnotherVersionIsMarkedInvalidIgnoresTheKeysAndItsDeleteButtonAsksFirst()
    {
        Session.BootToMenu();
        MainMenuUI menu = MainMenuUI.instance;
        // Written with version "0.9", 600 s of playtime and the custom flag, so the row shows "0h
        // 10m" and the custom indicator.
        Platform.cloudSaves.WriteCloudSave("Old World", SaveBlobs("Old World", "0.9", 600f, true));
        SaveDescriptionUI old = OpenLoadScreen(menu, "Old World");
        Assert.Equal("0h 10m", old.playtimeText.text);
        // The row's date is the last write time of the save's folder, shown as a long date string.
        Assert.Equal(Directory.GetLastWriteTime(((FileCloudSaveMgr)Platform.cloudSaves).SavePath("Old World")).ToLongDateString(), old.saveDateText.text);
        Assert.True(old.customIndicator.enabled);
        Assert.Equal(1f, old.invalidSaveMask.alpha);
        // The mask covers the row at full alpha and blocks raycasts, so the row cannot be clicked.
        Assert.True(old.invalidSaveMask.blocksRaycasts);
        Assert.Equal(Color.red, old.version.color);

        // Pressing W while hovering the invalid row must not open the delete prompt; popupText
        // still differs from the save name.
        old.OnPointerEnter(null);
        Input.SetKey(KeyCode.W, true);
        Engine.Frame(0.02f);
        Input.SetKey(KeyCode.W, false);
        old.OnPointerExit(null);
        Assert.NotEqual("Old World", GameplayUI._instance.popupText);
        // The delete button first opens a confirmation popup that names the save; choosing Cancel
        // leaves the save in the list.
        old.transform.Find("Delete").GetComponent<Button>().onClick.Invoke();
        Assert.Equal("Old World", GameplayUI._instance.popupText);
        SettingsTests.Answer("Cancel");
        Assert.Contains("Old World", Platform.cloudSaves.ListCloudSaves());
        Platform.cloudSaves.DeleteCloudSave("Old World");
    }

    [Fact]
    public void SavingShowsTheGamesSaveNoticeWhichAnimatesHoldsThenFadesAndASaveNameIsMarkedShipping()
    {
        // The saveName getter appends "_shipping" to _saveName.
        Assert.Equal("Alpha_shipping", new CustomSaveInfo { _saveName = "Alpha" }.saveName);

        Session.Start();
        SaveNotification notification = SaveNotification.instance;
        Assert.False(notification.myCanvas.enabled);
        Player.instance.data.saveState.name = "Noticed World";
        Player.instance.data.SaveGame();
        Assert.True(notification.myCanvas.enabled);
        Assert.Equal(1f, notification.canvasGroup.alpha);

        // One 0.15 s frame moves the notification on to its second animation frame.
        Engine.Frame(0.15f);
        Assert.Same(notification.frames[1], notification.notificationImage.sprite);
        // Five more 0.15 s frames (0.9 s in total) still hold full alpha; after that, each 0.25 s
        // takes alpha down by half, and at 0 the canvas is disabled.
        for (int i = 0; i < 5; i++)
        {
            Engine.Frame(0.15f);
        }
        Assert.Equal(1f, notification.canvasGroup.alpha);
        Engine.Frame(0.25f);
        Assert.Equal(0.5f, notification.canvasGroup.alpha, 3);
        Assert.True(notification.myCanvas.enabled);
        Engine.Frame(0.25f);
        Assert.Equal(0f, notification.canvasGroup.alpha);
        Assert.False(notification.myCanvas.enabled);
        Platform.cloudSaves.DeleteCloudSave("Noticed World");
        Session.End();
    }
}
