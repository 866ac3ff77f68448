/*
 * Derives a seed from the names of the enabled game rules and can feed it into Unity's random
 * generator.
 */
using System.Collections.Generic;
using UnityEngine;

public static class TerrainSeedManager
{
	public static int GameRulesSeed;
	public static int ClientProceduralWorldSeed;

	public static void UpdateSeedForGameRules(RuleSystem.RuleSet rules)
	{
		List<string> keys = new List<string>(rules.enabledRules.Keys);
		// Ordinal sorting makes the seed independent of dictionary order. The hash starts at 17
		// and applies seed*31+char with wraparound over enabled names only, so a single rule "A"
		// gives 17*31+65 = 592.
		keys.Sort(string.CompareOrdinal);
		int seed = 17;
		foreach (string key in keys)
		{
			if (!rules.GetGameRuleEnabled(key))
			{
				continue;
			}

			foreach (char c in key)
			{
				seed = unchecked(seed * 31 + c);
			}
		}

		GameRulesSeed = seed;
	}

	public static void UpdateClientProceduralWorldSeed()
	{
		ClientProceduralWorldSeed = GameRulesSeed;
	}

	public static void RandomizeClientWorld()
	{
		Random.InitState(ClientProceduralWorldSeed);
	}
}
