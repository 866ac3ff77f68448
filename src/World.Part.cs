/*
 * Marks every fragment key of each known asteroid as revealed. When recipes is set and both
 * ProgressionManager and GameData exist, it also passes every unlock with showInTechTree to
 * AddScans.
 */
using System.Linq;

public partial class World
{
    public static void RevealWorld(bool recipes)
    {
        foreach (Asteroid asteroid in asteroids)
        {
            foreach (string fragment in asteroid.data.fragmentDataCipher.Keys)
            {
                asteroid.SetFragmentRevealed(fragment, true);
            }
        }

        if (recipes && ProgressionManager.Instance != null && GameData.instance != null)
        {
            ProgressionManager.Instance.AddScans(GameData.instance.unlocks.AllContainedSOs.Where(t => t.showInTechTree).ToList(), 1);
        }
    }
}
