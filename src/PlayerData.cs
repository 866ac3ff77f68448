using System.IO;
using UnityEngine;

public class PlayerData : MonoBehaviour
{
    public SaveState saveState = new SaveState();

    public string saveFilePath => Path.Combine(Application.persistentDataPath, saveState.name + ".sav");

    public void SaveGame()
    {
        if (MachineManager.Instance != null)
            MachineManager.Instance.SaveAll(saveState);
        saveState.worldSettings.Clear();
        saveState.worldSettings.Add(new SaveState.WorldSettingSaveInfo { value = SettingsMap.instance.GetSettingOfType<WeatherSetting>().value });
        File.WriteAllText(saveFilePath, SaveState.SerializeObject(saveState));
    }
}
