/*
 * Switches a batch of machines to their active power state over the network. The host and clients
 * both run ActivatePower for every listed id. It plays the active animation and ramps partly
 * powered machines toward their maximum. When the owning mother brain is below full normalized
 * power, it also links the machine into its power node, recounts running machines and restarts the
 * containers seated on the main conveyor.
 */
using Mirror;
using System;
using System.Linq;
using UnityEngine;
using Debug = UnityEngine.Debug;

[Serializable]
public class ActivatePowerAction : NetworkAction
{
    public ActivatePowerInfo info;

    public override NetworkActionInfo GetInfo()
    {
        return info;
    }

    public override bool ProcessOnHost(NetworkConnectionToClient sender)
    {
        // The bool from ActivatePower is passed to Host_AddDelta.
        Host_AddDelta(info.ActivatePower());
        ForwardToClients = !info.IgnoreProcessing;
        ActionProcessed = true;
        return true;
    }
}

[Serializable]
public class ActivatePowerInfo : NetworkActionInfo
{
    public uint[] machineIDs;

    public override void ProcessOnClient()
    {
        ActivatePower();
        ActionProcessed = true;
    }

    public bool ActivatePower()
    {
        // A null or empty id list returns false and nothing changes.
        if (machineIDs == null)
            return false;
        
        if (machineIDs.Length <= 0)
            return false;
        
        foreach (var machineId in machineIDs)
        {
            GenericMachineInstanceRef machineToActivate = NetworkLibrary.GetGenericMachineInstance(machineId);
            // Only an Animator on the root object is used here, with no child fallback.
            Animator animate = machineToActivate.GetInstance().GetComponent<Animator>();
            
            if (animate)
            {
                animate.Play("Active State");
            }
            // Accelerators go through the power step three times; other machines go through it
            // once.
            var numRuns = machineToActivate.machineType == MachineTypeEnum.Accelerator ? 3 : 1;
            if (!IgnoreProcessing)
            {
                for (int i = 0; i < numRuns; i++)
                {
                    // Unlike TryActivateMachine, the ratio is moved on every peer, not only on the
                    // host. A ratio of 0.5 with a maximum of 1 and a build-up rate of 0.2 becomes
                    // 0.7.
                    if ((double) machineToActivate.GetGridInfo().transientPowerRatio > 0.0 &&
                        (double) machineToActivate.GetGridInfo().transientPowerRatio <
                        machineToActivate.GetBuilderInfo().maxPowerLevel)
                        machineToActivate.GetGridInfo().transientPowerRatio = Mathf.MoveTowards(
                            machineToActivate.GetGridInfo().transientPowerRatio,
                            machineToActivate.GetBuilderInfo().maxPowerLevel,
                            machineToActivate.GetBuilderInfo()
                                .powerBuildupRate);
                    // Everything below runs only for machines that belong to a mother brain. norm
                    // is filled by that brain's power update.
                    if (MotherBrain.GetMotherBrainForMachineRef(machineToActivate) != null)
                    {
                        float norm = -1f;
                        MotherBrain.GetMotherBrainForMachineRef(machineToActivate)
                            .UpdatePowerDataForMotherBrain(ref norm,
                                MotherBrainConfig.MotherBrainSortType.Normalized);
                        // The relink and recount happen only while normalized power is below 1 and
                        // the brain has a config.
                        if ((double) norm < 1.0 &&
                            MotherBrain.GetMotherBrainForMachineRef(machineToActivate)
                                .motherBrainConfig != null)
                        {
                            var motherBrain =
                                MotherBrain.GetMotherBrainForMachineRef(machineToActivate);
                            // The machine is added to its power node's instance list only once;
                            // repeated activations do not add it again.
                            var node = MotherBrain
                                .FindAndAddPowerLinkedNodeToNetwork(machineToActivate.instanceId);
                            if (!node.machineInstances.Contains(machineToActivate))
                                node.machineInstances.Add(machineToActivate);
                            // Without buildables, the counting and seat handling are skipped, but
                            // the final refresh still runs.
                            if (motherBrain.machineBuildables != null)
                            {
                                // Counts machines that are on with a ratio at or below their
                                // maximum, and the subset that is also at or below their optimal
                                // power.
                                int optimalCount = 0;
                                int normalCount = 0;
                                for (var m = 0; m < motherBrain.machineBuildables.Length; m++)
                                {
                                    var machine = motherBrain.machineBuildables[m];
                                    for (var l = 0; l < machine.GetActiveMachineCount(); l++)
                                        if (machine.machineInstances[l].GetCommonInfo().isOn)
                                        {
                                            if (machine.machineDefinition.maxPowerLevel >=
                                                machine.machineInstances[l].GetGridInfo().transientPowerRatio)
                                            {
                                                normalCount++;
                                                if (machine.machineDefinition.optimalPower >=
                                                    machine.machineInstances[l].GetGridInfo().transientPowerRatio)
                                                {
                                                    optimalCount++;
                                                }
                                            }
                                        }
                                }
                                
                                if (motherBrain.mainConveyor != null)
                                {
                                    // Each budget is the seat count minus the other count, so 6
                                    // seats with 4 normal and 2 optimal give optimalMax 2 and
                                    // normalMax 4.
                                    int optimalMax = motherBrain.mainConveyor.seats.Length - normalCount;
                                    int normalMax = motherBrain.mainConveyor.seats.Length - optimalCount;
                                    // The range written by this call is overwritten. The minimum
                                    // and maximum both become the inactive-seat count plus
                                    // normalMax; 4 plus 4 gives 8.
                                    motherBrain.UpdateRangeOfPowerForMotherBrain(motherBrain,
                                        motherBrain.machineBuildables, out int minOnlineNormal, out int maxOnlineNormal);
                                    int onlineResult = activeCount(motherBrain.mainConveyor.seats, ref optimalMax);
                                    minOnlineNormal = onlineResult;
                                    minOnlineNormal += normalMax;
                                    maxOnlineNormal = minOnlineNormal;
                                    motherBrain.Host_SendMotherBrainUpdateMessage(motherBrain.motherBrainConfig.GetPrio, normalCount, optimalCount, norm,
                                        minOnlineNormal, maxOnlineNormal, false, false);
                                    // Only filled seats are restarted, and only when their machine
                                    // is on. No merged-container release happens here.
                                    foreach (var container in motherBrain.mainConveyor.seats)
                                        if (!container.data.isEmpty)
                                        {
                                            var spawnInfo =
                                                NetworkLibrary.GetGenericMachineInstance(
                                                    container.data.localInstanceID);
                                            if (spawnInfo.GetCommonInfo().isOn)
                                            {
                                                if (machineToActivate.machineType !=
                                                    MachineTypeEnum.Accelerator)
                                                    container.StartProcess();
                                                else
                                                    container.ApplyAcceleratorTracks(false);
                                            }
                                        }

                                    // Filled seats spend availableCount in order. Once it reaches
                                    // zero, each further filled seat is counted and, on the host
                                    // only, made inactive. Six filled seats with a budget of 2
                                    // count 4.
                                    int activeCount(SlottedContainer[] array, ref int availableCount)
                                    {
                                        int count = 0;
                                        foreach (SlottedContainer element in array)
                                        {
                                            if (!element.data.isEmpty) {
                                                if (availableCount <= 0) {
                                                    if(NetworkLibrary.AmIHostForGame)
                                                    {
                                                        element.ChangeResourceState(ResourceItemStates.Inactive);
                                                    }
                                                    count++;
                                                }
                                                else 
                                                {
                                                    availableCount--;
                                                }
                                            }   
                                        }
                                        return count;
                                    }
                                }

                                //Secondary Mother Brains Checking to see if the machine is not under a Mother Brain but still is influencing power and then updates the power of the machines
                                var resultsID_Ignore =
                                    MotherBrain.GetMotherBrains(node.networkID,
                                        out MotherBrain _R, out MotherBrain ignoreResults, out MotherBrain _SC);
                                // The search is keyed by the node's network id. A second mother
                                // brain other than the owner gets its power refreshed and its
                                // slotted containers checked with no action argument.
                                if (!(ignoreResults is null) && !(motherBrain == ignoreResults))
                                {
                                    //only check these ones
                                    ignoreResults.UpdatePowerDataForMotherBrain(ref norm,
                                        MotherBrainConfig.MotherBrainSortType.Normalized);
                                    ignoreResults.checkForMachinesUnderSlottedContainers();
                                }
                            }
                        }

                        // Runs whenever the machine has a mother brain, even when the relink block
                        // was skipped.
                        MotherBrain.GetMotherBrainForMachineRef(machineToActivate)
                            .UpdatePowerDataForMotherBrain(ref norm,
                                MotherBrainConfig.MotherBrainSortType.Normalized);
                    }
                }
            }
        }
        // Returns true for any non-empty list, whatever happened to each machine.
        return true;
    }

    public override string ToString()
    {
        return $"{nameof(machineIDs)}: {machineIDs}";
    }
}
