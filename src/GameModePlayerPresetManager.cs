using System;
using System.Collections.Generic;
using System.IO;
using Mirror;
using static SaveState;
using UnityEngine;

public class GameModePlayerPresetManager
{
        /// <summary>
        /// Subfolder name under which player presets are saved.
        /// </summary>
        public const string FOLDER = "presets";

        public static string GetPath(string name)
        {
                return Path.Combine(Application.persistentDataPath, FOLDER, name + ".json");
        }

        public static void Save(string name, List<GameModeSettingSaveInfo> settings)
        {
                Directory.CreateDirectory(Path.GetDirectoryName(GetPath(name)));
                File.WriteAllText(GetPath(name), JsonUtility.ToJson(new PlayerPreset { Settings = settings, _name = name }));
        }

        public static PlayerPreset Load(string name)
        {
                return JsonUtility.FromJson<PlayerPreset>(File.ReadAllText(GetPath(name)));
        }

        [Serializable]
        public class PlayerPreset
        {
                public List<GameModeSettingSaveInfo> Settings;
                /// <summary>
                /// Serialized together with Settings when a preset is stored.
                /// </summary>
                public string _name;
        }
}
