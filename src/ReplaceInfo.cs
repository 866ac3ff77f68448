/*
 * Replays a machine replacement on clients. The host fills machinesToBuildOnClient from its own
 * replace lookup. ProcessOnClient fake-builds each listed replacement at the old machine's
 * transform position and 3x3 grid yaw, then destroys every ID in machineIDsToReplace. Both phases
 * are timed with scoped performance timers.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public partial class ReplaceInfo : NetworkActionInfo
{
    /// <summary>
    /// Pairs an old machine ID with the resource ID and variation index of the machine built in its
    /// place.
    /// </summary>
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
                // If an old machine has no transform, or a core machine sits at its position, the
                // whole replay stops, including the destroy step.
                if (!MachineManager.Instance.TryGetMachineTransform(machinesToBuildOnClient[i].machineIDToReplace, out Transform machineTransform) ||
                    MachineManager.Instance.HasCoreMachineAtPosition(machineTransform.position))
                {
                    return;
                }

                // Builds at the old machine's position and yaw and passes the old ID as the last
                // argument; a failed build logs and abandons the rest of the replay.
                if (!MachineManager.Instance.TryFakeBuildNetworkAction(
                    actionID,
                    machinesToBuildOnClient[i].newMachineResourceID,
                    machineTransform.position,
                    (Direction_6Way)MachineManager.Instance.get_grid_forward_yaw_for_3x3(machineTransform),
                    machinesToBuildOnClient[i].newMachineVariationIndex,
                    out GenericMachineInstanceRef machine,
                    machinesToBuildOnClient[i].machineIDToReplace))
                {
                    Debug.LogFormatted("Host - we did not build {0} at position {1} predicted for client", actionID, machineTransform.position);
                    return;
                }
            }

            // Destruction runs only after every planned build succeeded, so any early return above
            // leaves the old machines in place.
            using (ScopedPerformanceTimer __ = new ScopedPerformanceTimer("[Client-Commands] Replacing machines - we are destroying?"))
            {
                foreach (uint currMachineId in machineIDsToReplace)
                {
                    MachineManager.Instance.TryDestroyClientMachine(actionID, currMachineId);
                }
            }
        }
    }

    #region Utils
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override string ToString()
    {
        // Reads both counts, so both lists must be non-null.
        return $"{base.ToString()} :: machineIDsToReplace: {machineIDsToReplace.Count}, machinesToBuildOnClient: {machinesToBuildOnClient.Length}";
    }
    #endregion
}
