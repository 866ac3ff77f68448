/*
 * Requests a fragment scan. The client predicts using one ScanTool item, and the host records the
 * sender's display name as the instigating player before accepting. ScanInfo does the scan work on
 * clients.
 */
using System.Collections.Generic;

[System.Serializable]
public class ScanAction : NetworkAction
{
    public ScanInfo info;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override NetworkActionInfo GetInfo() => info;

    #region Inventory
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override List<NetworkInventorySlot> GetPlayerInventoryChanges()
    {
        return new List<NetworkInventorySlot>()
        {
            new NetworkInventorySlot(InventorySlot.ScanTool, -1)
        };
    }
    #endregion

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override bool ProcessOnHost(Mirror.NetworkConnectionToClient sender)
    {
        string player = sender.GetDisplayName();
        // Replaces any client-supplied value, so fragment unlocks are credited to the connection
        // that sent the action.
        info.instigatingPlayerNetworkID = player;
        return true;
    }
}
