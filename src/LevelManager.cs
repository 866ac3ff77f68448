/// <summary>
/// Raises a tier to the higher of two, then reports whether the result is within the globally
/// researched tier.
/// </summary>
public static class LevelManager
{
    public static TechTreeState.ResearchTier researchedTier;

    public static bool RollUpTierResearched(ref TechTreeState.ResearchTier tier, TechTreeState.ResearchTier other)
    {
        if (other > tier)
            tier = other;
        return tier <= researchedTier;
    }
}
