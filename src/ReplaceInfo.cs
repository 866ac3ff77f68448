using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ReplaceInfo : NetworkActionInfo
{
    [System.Serializable]
    public struct ClientChangeInfo
    {
        public uint machineIDToReplace;
        public uint newMachineID;
        public int newMachineResourceID;
        public int newMachineVariationIndex;
    }

    public uint machineInstanceID;
    public int replaceOptionIndex;
    public List<uint> machineIDsToReplace;
    public ClientChangeInfo[] machinesToBuildOnClient;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void ProcessOnClient()
    {
        using (ScopedPerformanceTimer _ = new ScopedPerformanceTimer("[Client-Commands] Replacing machines"))
        {
            for (int i = 0; i < machinesToBuildOnClient.Length; ++i)
            {
                if (!GameManager.Building.TryGetMachineTransform(machinesToBuildOnClient[i].machineIDToReplace, out Transform machineTransform) ||
                    GameManager.Grid.HasCoreMachineAtPosition(machineTransform.position))
                {
                    return;
                }

                if (!GameManager.Grid.TryFakeBuildNetworkAction(
                    actionID,
                    machinesToBuildOnClient[i].newMachineResourceID,
                    machineTransform.position,
                    (Direction)GameManager.Building.get_grid_forward_yaw_for_3x3(machineTransform),
                    machinesToBuildOnClient[i].newMachineVariationIndex,
                    out Machine machine,
                    machinesToBuildOnClient[i].machineIDToReplace))
                {
                    Debug.LogFormatted("Host - we did not build {0} at position {1} predicted for client", actionID, machineTransform.position);
                    return;
                }
            }

            using (ScopedPerformanceTimer __ = new ScopedPerformanceTimer("[Client-Commands] Replacing machines - we are destroying?"))
            {
                foreach (uint currMachineId in machineIDsToReplace)
                {
                    GameManager.Grid.TryDestroyClientMachine(actionID, currMachineId);
                }
            }
        }
    }

    #region Utils
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override string ToString()
    {
        return $"{base.ToString()} :: machineIDsToReplace: {machineIDsToReplace.Count}, machinesToBuildOnClient: {machinesToBuildOnClient.Length}";
    }
    #endregion
}
