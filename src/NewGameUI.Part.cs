using System.Collections.Generic;

public partial class NewGameUI
{
    public List<LevelDefinition> UnlockedMaps => AllMaps.FindAll(map => map.IsUnlocked);
}
