/*
 * The host accepts a deactivation only when the id is currently unlocked; the removal itself
 * happens in the info's client processing.
 */
using System;
using Mirror;

[Serializable]
public class DeactivateTechAction : NetworkAction
{
    public DeactivateTechInfo info;

    public override NetworkActionInfo GetInfo()
    {
        return info;
    }

    public override bool ProcessOnHost(NetworkConnectionToClient sender)
    {
        return ProgressionManager.Instance != null && ProgressionManager.Instance.Data.TechTree.unlockedIds.Contains(info.unlockID);
    }
}
