/*
 * Carries a cheat code and the key that triggered it. Each client replays the same two cheats that
 * the host runs in CheatAction: unlocking the first conveyor tech's first machine, or adding one
 * scan per unlock entry. keyPressed is used only in ToString.
 */
using System;
using UnityEngine;

[Serializable]
public class CheatInfo : NetworkActionInfo
{
    [Serializable]
    public enum ECheatCode
    {
        /// <summary>
        /// The default value; it matches no case, so processing only marks the action done.
        /// </summary>
        None,
        DiscoverAndUnlockAllTech,
        GiveAllScans,
    }

    public KeyCode keyPressed;
    public ECheatCode cheatCode;
    
    public override void ProcessOnClient()
    {
        switch (cheatCode)
        {
            case ECheatCode.DiscoverAndUnlockAllTech:
                var first = MachineTech.GetFirstTechForMachine(MachineTypeEnum.Conveyor);
                if (first != null)
                {
                    first.hasBeenDiscoveredByMe = true;
                    first.unlockableMachines[0].hasBeenUnlockedByMe = true;
                    UI_Tooltips.singleton.NewTooltip("Unlocked " + first.unlockableMachines[0].machineDefinition.name + " in Tech Tree", 7f, 0.5f);
                }
                break;
            case ECheatCode.GiveAllScans:
                // Skipped when no local player instance exists. Scans are edited with the local
                // player's own id.
                if (Player.instance == null)
                    break;
                foreach (var item in GameData.instance.unlocks.AllContainedSOs)
                {
                    Player.instance.networkedPlayer.Host_EditScanner(Player.instance.networkedPlayer.playerID, item.name, 1, OperationType.COMBINE_ADD);
                }
                break;
        }
        
        ActionProcessed = true;
    }

    public override string ToString()
    {
        return $"{nameof(keyPressed)}: {keyPressed}, {nameof(cheatCode)}: {cheatCode}";
    }
}
