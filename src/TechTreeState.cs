/*
 * Serializable research progress: the set of unlocked IDs, scan counts per unlock ID and the set
 * of unlocked fragment keys.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class TechTreeState
{
	public enum ResearchTier
	{
		None
	}

	public HashSet<int> unlockedIds = new HashSet<int>();
	public Dictionary<int, int> scansById = new Dictionary<int, int>();
	public HashSet<string> unlockedFragments = new HashSet<string>();

	public bool IsUnlocked(Unlock unlock)
	{
		// A null unlock counts as not unlocked.
		return unlock != null && unlockedIds.Contains(unlock.UniqueId);
	}

	public void UnlockTech(Unlock unlock)
	{
		if (unlock != null)
			unlockedIds.Add(unlock.UniqueId);
	}

	public bool ArePrerequisitesUnlocked(Unlock unlock)
	{
		// An unlock with no prerequisites always passes.
		return unlock.prerequisiteIDs.TrueForAll(unlockedIds.Contains);
	}

	public int GetScans(Unlock unlock)
	{
		return scansById.TryGetValue(unlock.UniqueId, out int scans) ? scans : 0;
	}

	public void AddScans(List<Unlock> unlocks, int count)
	{
		// Adds count to each unlock's current total, starting from 0; an unlock listed twice gets
		// count added twice.
		foreach (Unlock unlock in unlocks)
			scansById[unlock.UniqueId] = GetScans(unlock) + count;
	}

	public bool Unlock_fragment(int asteroidUid, int asteroidIndex, string fragment)
	{
		// The key is asteroidUid and fragment joined by a colon; returns false when that key is
		// already present.
		return unlockedFragments.Add(asteroidUid + ":" + fragment);
	}
}
