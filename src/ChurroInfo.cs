/*
 * Returns the first ChurroInfo among the game data resources, or null when there is no game data.
 */
using System.Linq;

public class ChurroInfo : ResourceInfo
{
    public static ChurroInfo Singleton => GameData.instance == null ? null : GameData.instance.resources.AllContainedSOs.OfType<ChurroInfo>().FirstOrDefault();
}
