using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SaveTests
{
    static string NewSaveRoot() => Path.Combine(Path.GetTempPath(), "cloud-saves-" + Guid.NewGuid().ToString("N"));

    static Dictionary<string, byte[]> SaveBlobs(string worldName, string version, float playtime, bool custom)
    {
        var metadata = new SaveState.SaveMetadata { gameVersion = version, playtime = playtime, isCustomGame = custom };
        return new Dictionary<string, byte[]>
        {
            { "save", Encoding.UTF8.GetBytes(SaveState.SerializeObject(new SaveState { name = worldName, day = 3 })) },
            { FileCloudSaveMgr.MetadataBlob, Encoding.UTF8.GetBytes(JsonUtility.ToJson(metadata)) }
        };
    }

    static SaveDescriptionUI NewSaveRow(string name)
    {
        var row = new GameObject(name).AddComponent<SaveDescriptionUI>();
        row.xfm.gameObject.AddComponent<Image>();
        row.saveDateText.gameObject.AddComponent<RectTransform>();
        row.tmpsToRecolor.Add(row.version);
        row.tmpsToRecolor.Add(row.fileName);
        row.validSaveColor = Color.white;
        row.invalidSaveColor = Color.red;
        return row;
    }

    [Fact]
    public void LoadScreenListsSavesMarksAnotherVersionInvalidAndOpensTheDeletePopup()
    {
        var menu = new GameObject("Main Menu").AddComponent<MainMenuUI>();
        menu.mouseSelectSound = new Sound { path = "event:/UI/Select" };
        var input = new GameObject("Input").AddComponent<ExtInputManager>();
        string root = NewSaveRoot();
        CloudSaveMgr saves = new FileCloudSaveMgr(root);
        saves.WriteCloudSave("Old World", SaveBlobs("Old World", "0.9", 600f, false));
        saves.WriteCloudSave("Alpha", SaveBlobs("Alpha", Application.version, 3900f, true));

        var rows = new List<SaveDescriptionUI>();
        var deleted = new List<string>();
        var exited = new List<string>();
        foreach (string file in saves.ListCloudSaves())
        {
            saves.LoadCachedMetadata(file, out SaveState.SaveMetadata metadata);
            SaveDescriptionUI row = NewSaveRow(file);
            row.Setup(metadata, true, null, () => exited.Add(file), null, () => deleted.Add(file));
            rows.Add(row);
        }

        Assert.Equal(new[] { "Alpha", "Old World" }, rows.ConvertAll(r => r.fileName.text));
        SaveDescriptionUI alpha = rows[0], old = rows[1];
        Assert.Equal("1h 05m", alpha.playtimeText.text);
        Assert.Equal(Directory.GetLastWriteTime(Path.Combine(root, "Alpha")).ToLongDateString(), alpha.saveDateText.text);
        Assert.Equal(Application.version, alpha.version.text);
        Assert.True(alpha.customIndicator.enabled);
        Assert.Equal(0f, alpha.invalidSaveMask.alpha);
        Assert.Equal(Color.white, alpha.fileName.color);
        Assert.Equal("0h 10m", old.playtimeText.text);
        Assert.Equal(1f, old.invalidSaveMask.alpha);
        Assert.True(old.invalidSaveMask.blocksRaycasts);
        Assert.Equal(Color.red, old.version.color);

        alpha.OpenDeleteSavePopup();
        Assert.Equal(new[] { "Alpha" }, deleted);

        old.OnPointerEnter(null);
        Input.SetKey(KeyCode.W, true);
        Engine.Frame(0.02f);
        Input.SetKey(KeyCode.W, false);
        Assert.Equal(new[] { "Alpha", "Old World" }, deleted);
        old.OnPointerExit(null);
        Assert.Equal(new[] { "Old World" }, exited);

        foreach (SaveDescriptionUI row in rows)
        {
            UnityEngine.Object.DestroyImmediate(row.gameObject);
        }
        UnityEngine.Object.DestroyImmediate(input.gameObject);
        UnityEngine.Object.DestroyImmediate(menu.gameObject);
        ExtInputManager.instance = null;
        MainMenuUI.instance = null;
        Directory.Delete(root, true);
    }

    [Fact]
    public void CloudSaveIsWrittenListedLoadedAndDeletedAsFiles()
    {
        string root = NewSaveRoot();
        CloudSaveMgr saves = new FileCloudSaveMgr(root);
        Assert.Empty(saves.ListCloudSaves());

        Assert.Equal(FileCloudSaveMgr.OK, saves.WriteCloudSave("Beta", SaveBlobs("Beta", "1.0", 60f, false)));
        Assert.Equal(new[] { "Beta" }, saves.ListCloudSaves());
        Assert.True(File.Exists(Path.Combine(root, "Beta", "save")));

        var data = new List<byte> { 42 };
        Assert.Equal(FileCloudSaveMgr.OK, saves.LoadCloudSave("Beta", "save", data));
        Assert.Equal(42, data[0]);
        SaveState loaded = SaveState.DeserializeObject<SaveState>(Encoding.UTF8.GetString(data.GetRange(1, data.Count - 1).ToArray()));
        Assert.Equal("Beta", loaded.name);
        Assert.Equal(3, loaded.day);

        saves.LoadCachedMetadata("Beta", out SaveState.SaveMetadata first);
        saves.LoadCachedMetadata("Beta", out SaveState.SaveMetadata cached);
        Assert.Same(first, cached);
        Assert.Equal(Path.Combine(root, "Beta"), first.filePath);
        saves.WriteCloudSave("Beta", SaveBlobs("Beta", "1.1", 120f, false));
        saves.LoadCachedMetadata("Beta", out SaveState.SaveMetadata rewritten);
        Assert.Equal("1.1", rewritten.gameVersion);

        Assert.Equal(FileCloudSaveMgr.OK, saves.DeleteCloudSave("Beta"));
        Assert.Empty(saves.ListCloudSaves());
        Assert.Equal(FileCloudSaveMgr.Failed, saves.LoadCloudSave("Beta", "save", data));
        Directory.Delete(root, true);
    }

    [Fact]
    public void CloudSaveRefusesPathsOutsideItsFolderAndMissingSaves()
    {
        string root = NewSaveRoot();
        CloudSaveMgr saves = new FileCloudSaveMgr(root);
        Assert.Equal(FileCloudSaveMgr.Failed, saves.WriteCloudSave("../escape", SaveBlobs("x", "1.0", 0f, false)));
        Assert.Equal(FileCloudSaveMgr.Failed, saves.WriteCloudSave("Gamma", new Dictionary<string, byte[]> { { "../blob", new byte[1] } }));
        Assert.False(Directory.Exists(Path.Combine(Path.GetDirectoryName(root), "escape")));

        saves.WriteCloudSave("Gamma", new Dictionary<string, byte[]> { { "save", new byte[] { 1 } } });
        var data = new List<byte>();
        Assert.Equal(FileCloudSaveMgr.Failed, saves.LoadCloudSave("Gamma", "missing", data));
        Assert.Empty(data);
        saves.LoadCachedMetadata("Gamma", out SaveState.SaveMetadata noMetadata);
        Assert.Null(noMetadata.gameVersion);
        saves.LoadCachedMetadata("Nowhere", out SaveState.SaveMetadata none);
        Assert.Null(none);
        Assert.Equal(FileCloudSaveMgr.Failed, saves.DeleteCloudSave("Nowhere"));
        Directory.Delete(root, true);
    }

    [Fact]
    public void SaveNameIsMarkedShippingAndTheNotificationAnimatesHoldsThenFades()
    {
        Assert.Equal("Alpha_shipping", new CustomSaveInfo { _saveName = "Alpha" }.saveName);

        var notification = new GameObject("Save Notification").AddComponent<SaveNotification>();
        notification.frames = new[] { new Sprite(), new Sprite(), new Sprite() };
        notification.frameRate = 10f;
        notification.minimumHoldTime = 1f;
        notification.fadeTime = 0.5f;
        notification.Show();
        notification.readyToGoAway = true;

        Engine.Frame(0.15f);
        Assert.Same(notification.frames[1], notification.notificationImage.sprite);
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

        notification.Show();
        Assert.True(notification.myCanvas.enabled);
        Assert.Equal(1f, notification.canvasGroup.alpha);
        UnityEngine.Object.DestroyImmediate(notification.gameObject);
    }
}
