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
        MultiplayerMachineLootNexus nexus = GameManager.Grid.FindMachineWithInstanceID(nexusID, out Machine m) as MultiplayerMachineLootNexus;
        if (nexus == null)
        {
            return;
        }

        nexus.Client_ReceiveCommand(playerID, out var playerMR);
        playerMR.Client_ApplyLootNexusCommand(nexus, points);

        if (pointsRespawnDelay >= 0)
        {
            nexus.Client_BoardPointDepositedFx(pointsRespawnDelay);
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
