/*
 * Applies a debug cheat on the host and forwards it. One code marks the first conveyor tech as
 * discovered and its first machine as unlocked, and shows a tooltip. The other adds one scan for
 * every unlock entry in the game data. Any other code, including None, changes nothing but the
 * action is still forwarded.
 */
using System;
using Mirror;
using UnityEngine;

[Serializable]
public class CheatAction : NetworkAction
{
    public CheatInfo info;
    public override NetworkActionInfo GetInfo() { return info; }
    public override bool ProcessOnHost(NetworkConnectionToClient sender)
    {
        switch (info.cheatCode)
        {
            case CheatInfo.ECheatCode.DiscoverAndUnlockAllTech:
                var first = MachineTech.GetFirstTechForMachine(MachineTypeEnum.Conveyor);
                if (first != null)
                {
                    first.hasBeenDiscoveredByMe = true;
                    first.unlockableMachines[0].hasBeenUnlockedByMe = true;
                    UI_Tooltips.singleton.NewTooltip("Unlocked " + first.unlockableMachines[0].machineDefinition.name + " in Tech Tree", 7f, 0.5f);
                }
                break;
            case CheatInfo.ECheatCode.GiveAllScans:
                // Without a local player instance, the scans are skipped.
                if (Player.instance == null)
                    break;
                foreach (var item in GameData.instance.unlocks.AllContainedSOs)
                {
                    
                    // Each unlock is edited once with an amount of 1 under COMBINE_ADD, for the
                    // host's own player id.
                    Player.instance.networkedPlayer.Host_EditScanner(Player.instance.networkedPlayer.playerID, item.name, 1, OperationType.COMBINE_ADD);
                }
                break;
        }

        ForwardToClients = !info.IgnoreProcessing;
        ActionProcessed = true;
        
        return true;
    }
}
