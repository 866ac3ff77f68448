/*
 * Applies a player looting a nexus on each client, and only when the active multiplayer logic is
 * the loot mode. It records the loot with that logic, credits playerID with points, and for a
 * non-negative pointsRespawnDelay passes that delay to the nexus machine's RemovePoints.
 */
using UnityEngine;

public partial class MultiplayerGameLootNexusInfo : NetworkActionInfo
{
    public uint playerID;
    public uint nexusID;
    public int points;

    public float pointsRespawnDelay;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void ProcessOnClient()
    {
        MultiplayerGameLogicLoot nexus = MultiplayerGameState.ActiveLogic as MultiplayerGameLogicLoot;
        // Any other game mode ignores the message entirely, including the points.
        if (nexus == null)
        {
            return;
        }

        nexus.PlayerLootNexus(this);
        MultiplayerGameState.instance.GivePointsToPlayer(playerID, points);

        // A negative delay leaves the nexus untouched, while zero still calls RemovePoints; the
        // machine lookup by nexusID is a direct dictionary index.
        if (pointsRespawnDelay >= 0)
        {
            MachineManager.Instance.machineRefById[nexusID].Get<NexusInstance>().RemovePoints(pointsRespawnDelay);
        }
    }

    #region Utils
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override string ToString()
    {
        return $"{base.ToString()} :: player.id: {playerID}, nexus.id: {nexusID}, points: {points}";
    }
    #endregion
}
