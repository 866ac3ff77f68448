/*
 * Process-wide singleton holding unlocked pickup names in a set, so repeated unlocks have no
 * effect.
 */
using System.Collections.Generic;

public class MultiplayerGamePickupLogic
{
	public static readonly MultiplayerGamePickupLogic instance = new MultiplayerGamePickupLogic();

	public readonly HashSet<string> unlockedPickups = new HashSet<string>();

	public void UnlockPickupOnDivingPad(string pickup)
	{
		unlockedPickups.Add(pickup);
	}
}
