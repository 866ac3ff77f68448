using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class PlayerData : MonoBehaviour
{
    public SaveState saveState = new SaveState();

    public void SaveGame()
    {
        SaveNotification notification = SaveNotification.instance;
        if (notification != null)
            notification.Show();
        if (MachineManager.Instance != null)
            MachineManager.Instance.SaveAll(saveState);
        saveState.worldSettings = new List<SaveState.WorldSettingSaveInfo> { new SaveState.WorldSettingSaveInfo { value = SettingsMap.instance.GetSettingOfType<WeatherSetting>().value } };
        var metadata = new SaveState.SaveMetadata { gameVersion = Application.version, isCustomGame = saveState.HasCustomGameSettings };
        Platform.cloudSaves.WriteCloudSave(saveState.name, new Dictionary<string, byte[]>
        {
            { "save", Encoding.UTF8.GetBytes(SaveState.SerializeObject(saveState)) },
            { FileCloudSaveMgr.MetadataBlob, Encoding.UTF8.GetBytes(JsonUtility.ToJson(metadata)) }
        });
        if (notification != null)
            notification.readyToGoAway = true;
    }
}
