/*
 * Saves and loads game state through the platform cloud-save service. SaveGame gathers machine
 * data, the weather setting, the preset id and the running playtime into the shared SaveState,
 * then writes it along with a JSON metadata blob. ReadSave reads the "save" blob back, decodes it
 * and marks the state as in RAM.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class PlayerData : MonoBehaviour
{
    public SaveState saveState => SaveState.instance;

    public float playStartTime;

    public void Start()
    {
        playStartTime = Time.time;
    }

    public void SaveGame()
    {
        SaveNotification notification = SaveNotification.instance;
        if (notification != null)
            notification.Show();
        // Machines are written into saveState before it is serialized, so their data is part of
        // this save.
        if (MachineManager.Instance != null)
            MachineManager.Instance.SaveAll(saveState);
        saveState.worldSettings = new List<SaveState.WorldSettingSaveInfo> { new SaveState.WorldSettingSaveInfo { value = SettingsMap.instance.GetSettingOfType<WeatherSetting>().value } };
        saveState.presetId = FlowManager.instance._presetId;
        // Adds only the time since the last save and then resets the start: start 100 and now 160
        // add 60 and set start to 160.
        saveState.playtime += Time.time - playStartTime;
        playStartTime = Time.time;
        var metadata = new SaveState.SaveMetadata { gameVersion = Application.version, isCustomGame = saveState.HasCustomGameSettings, playtime = saveState.playtime };
        Platform.cloudSaves.WriteCloudSave(saveState.name, new Dictionary<string, byte[]>
        {
            { "save", Encoding.UTF8.GetBytes(SaveState.SerializeObject(saveState)) },
            { FileCloudSaveMgr.MetadataBlob, Encoding.UTF8.GetBytes(JsonUtility.ToJson(metadata)) }
        });
        if (notification != null)
            notification.readyToGoAway = true;
    }

    public static SaveState ReadSave(string file)
    {
        var data = new List<byte>();
        Platform.cloudSaves.LoadCloudSave(file, "save", data);
        SaveState state = SaveState.DeserializeObject<SaveState>(Encoding.UTF8.GetString(data.ToArray()));
        // Marks the loaded state as held in memory before it is returned.
        state.inRAM = true;
        return state;
    }
}
