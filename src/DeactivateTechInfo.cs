/*
 * Removes the id from the tech tree's unlocked set, and does nothing when no progression manager
 * exists.
 */
using System;

[Serializable]
public class DeactivateTechInfo : NetworkActionInfo
{
    public int unlockID;

    public override void ProcessOnClient()
    {
        ProgressionManager.Instance?.Data.TechTree.unlockedIds.Remove(unlockID);
    }

    public override string ToString()
    {
        return $"{nameof(unlockID)}: {unlockID}";
    }
}
