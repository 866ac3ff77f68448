/*
 * Names the presets folder and defines the serializable shape of a player-saved preset: a name
 * plus a list of saved setting entries.
 */
using System;
using System.Collections.Generic;
using Mirror;
using static SaveState;
using UnityEngine;

public class GameModePlayerPresetManager
{
        public const string FOLDER = "presets";

        [Serializable]
        public class PlayerPreset
        {
                public List<GameModeSettingSaveInfo> Settings;
                public string _name;
        }
}
