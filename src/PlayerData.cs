using System.IO;
using UnityEngine;

public class PlayerData : MonoBehaviour
{
    public SaveState saveState = new SaveState();

    public string saveFilePath => Path.Combine(Application.persistentDataPath, saveState.name + ".sav");

    public void SaveGame()
    {
        File.WriteAllText(saveFilePath, SaveState.SerializeObject(saveState));
    }
}
