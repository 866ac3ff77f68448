/*
 * Adds the settings tab list to the new-game screen and filters the map list down to unlocked
 * maps.
 */
using System.Collections.Generic;

public partial class NewGameUI
{
    [UnityEngine.SerializeField] public List<GameSettingsTab> m_gameSettingsTabs;

    public List<LevelDefinition> UnlockedMaps => AllMaps.FindAll(map => map.IsUnlocked);
}
