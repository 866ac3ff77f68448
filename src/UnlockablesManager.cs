/*
 * Static mirror of owned unlock counts keyed by unlock ID; an unknown ID reports zero.
 */
using System.Collections.Generic;

public static class UnlockablesManager
{
    public class OwnedUnlocks
    {
        public readonly Dictionary<int, int> ownedCounts = new Dictionary<int, int>();

        public int GetOwnedItemDataCount(int unlockId)
        {
            return ownedCounts.TryGetValue(unlockId, out int count) ? count : 0;
        }
    }

    public static readonly OwnedUnlocks ownedUnlocksMirror = new OwnedUnlocks();
}
