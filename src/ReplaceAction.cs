using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ReplaceAction : NetworkAction
{
    public ReplaceInfo info;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override NetworkActionInfo GetInfo() => info;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override bool ProcessOnHost(Mirror.NetworkConnectionToClient sender)
    {
        // Make sure it fits the validation check
        if (!ReplaceInfo.TryGetMachineReplaceInfo(info.machineInstanceID, info.replaceOptionIndex, out ReplaceInfo replaceInfo))
        {
            return false;
        }

        // When a client is active, the host only passes on the server-computed build list;
        // otherwise it charges the cost and erases the old machines.
        if (Mirror.NetworkClient.active)
        {
            // Tell client what new machines to build
            info.machinesToBuildOnClient = replaceInfo.machinesToBuildOnClient;
        }
        else
        {
            // Do not need to check each individual machine, we already make sure they are the same as replaceInfo from server
            if (!sender.Inventory().TryRemoveItemsFromInventory(replaceInfo.costs, true, out ResourceStack itemInstanceResult))
            {
                // If the cost cannot be taken, nothing is erased.
                return false;
            }
            
            // Took the cost, host erases all
            for (int i = 0; i < replaceInfo.machineIDsToReplace.Count; i++)
            {
                // Every item recovered from an erased machine is sent back to the sender.
                MachineManager.Instance.TryEraseMachineServer(sender, replaceInfo.machineIDsToReplace[i], out List<ResourceStack> items);
                foreach (ResourceStack item in items)
                {
                    sender.identity.GetComponent<PlayerBuilder>().RpcReceiveItem(sender.identity.netId, item.resourceId, item.amount);
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Adds count to an existing key or inserts the key; {7:2} with key 7 and count 3 becomes
    /// {7:5}.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void AddToDictionary(Dictionary<int, int> dictionary, int key, int count)
    {
        if(dictionary.ContainsKey(key))
        {
            dictionary[key] += count;
            return;
        }

        dictionary.Add(key, count);
    }
}
