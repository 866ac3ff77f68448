/*
 * Turns a single machine on over the network. The host and clients both run TryActivateMachine,
 * which flags the machine on and plays its activation animation. Unless processing is ignored, it
 * also ramps the machine's power and rebalances the containers seated on the mother brain's main
 * conveyor. For assemblers that are not local, it plays a particle effect when a gas resource is
 * loaded.
 */
using System;
using Mirror;
using UnityEngine;
using UnityEngine.Video;

[Serializable]
public class ActivateMachineAction : NetworkAction
{
    public ActivateMachineInfo info;

    public override NetworkActionInfo GetInfo()
    {
        return info;
    }

    public override bool ProcessOnHost(NetworkConnectionToClient sender)
    {
        // The bool from TryActivateMachine is what gets recorded as the delta.
        Host_AddDelta(info.TryActivateMachine());
        ForwardToClients = !info.IgnoreProcessing;
        ActionProcessed = true;
        return true;
    }
}

[Serializable]
public class ActivateMachineInfo : NetworkActionInfo
{
    public uint machineId;

    public override void ProcessOnClient()
    {
        TryActivateMachine();
        ActionProcessed = true;
    }

    public bool TryActivateMachine()
    {
        var machineToActivate = NetworkLibrary.GetGenericMachineInstance(machineId);

        // An unknown or stale id returns false before anything changes.
        if (!machineToActivate.isValid)
            return false;

        var machineGameObject = machineToActivate.GetInstance();

        // Falls back to an Animator on a child object when the root has none.
        Animator animate = machineGameObject.GetComponent<Animator>();
        if (!animate)
            animate = machineGameObject.GetComponentInChildren<Animator>();


        machineToActivate.GetCommonInfo().isOn = true;

        if (animate)
        {
            animate.updateMode = AnimatorUpdateMode.Normal;
            // Plays the Activate state from the start on layer 0, using normal update mode.
            animate.Play("Activate", 0, 0);
        }

        // Accelerators repeat the power step three times; every other machine runs it once.
        var numRuns = machineToActivate.machineType == MachineTypeEnum.Accelerator ? 3 : 1;

        if (!IgnoreProcessing)
        {
            for (int i = 0; i < numRuns; i++)
            {
                // Only a partly powered machine ramps: the ratio must be above 0 and below the
                // builder's maximum.
                if (machineToActivate.GetGridInfo().transientPowerRatio > 0f &&
                    machineToActivate.GetGridInfo().transientPowerRatio <
                    machineToActivate.GetBuilderInfo().maxPowerLevel)
                {
                    if (NetworkLibrary.AmIHostForGame)
                    {
                        // Only the host moves the ratio, stepping at most powerBuildupRate toward
                        // the maximum. A ratio of 0.5 heading for 1 at a rate of 0.2 becomes 0.7;
                        // for an accelerator, three runs give 0.7, 0.9 and then 1.0.
                        machineToActivate.GetGridInfo().transientPowerRatio = Mathf.MoveTowards(
                            machineToActivate.GetGridInfo().transientPowerRatio,
                            machineToActivate.GetBuilderInfo().maxPowerLevel,
                            machineToActivate.GetBuilderInfo().powerBuildupRate);
                    }


                    var motherBrain = MotherBrain.GetMotherBrainForMachineRef(machineToActivate);
                    // norm starts at -1 and is filled only when a mother brain exists. Without
                    // one, the Unity null check below fails and the block is skipped.
                    float norm = -1f;
                    motherBrain?.UpdatePowerDataForMotherBrain(ref norm, MotherBrainConfig.MotherBrainSortType.Normalized);
                    if (motherBrain && norm < 1 && motherBrain.motherBrainConfig != null)
                    {
                        // normalCount counts machines that are on with a ratio at or below their
                        // maximum. optimalCount is the subset that is also at or below their
                        // optimal power.
                        int optimalCount = 0;
                        int normalCount = 0;
                        for (int m = 0; m < motherBrain.machineBuildables.Length; m++)
                        {
                            var machine = motherBrain.machineBuildables[m];
                            for (var l = 0; l < machine.GetActiveMachineCount(); l++)
                            {
                                if (machine.machineInstances[l].GetCommonInfo().isOn)
                                {
                                    if (machine.machineDefinition.maxPowerLevel >= machine.machineInstances[l].GetGridInfo().transientPowerRatio)
                                    {
                                        normalCount++;
                                        if (machine.machineDefinition.optimalPower >= machine.machineInstances[l].GetGridInfo().transientPowerRatio)
                                        {
                                            optimalCount++;
                                        }
                                            
                                    }
                                }
                            }
                        }
                        
                        if (motherBrain.mainConveyor != null)
                        {
                            // Each seat budget is the seat count minus the other count, so 5 seats
                            // with 3 normal and 1 optimal give optimalMax 2 and normalMax 4.
                            int optimalMax = motherBrain.mainConveyor.seats.Length - normalCount;
                            int normalMax = motherBrain.mainConveyor.seats.Length - optimalCount;
                            
                            // The range this call writes is replaced straight after. The minimum
                            // becomes the inactive-seat count plus normalMax, and the maximum is
                            // set equal to it; 3 plus 4 gives 7 for both.
                            motherBrain.UpdateRangeOfPowerForMotherBrain(motherBrain, motherBrain.machineBuildables, out int minOnlineNormal, out int maxOnlineNormal);
                            int onlineResult = activeCount(motherBrain.mainConveyor.seats, ref optimalMax);
                            minOnlineNormal = onlineResult;
                            minOnlineNormal += normalMax;
                            maxOnlineNormal = minOnlineNormal;
                            motherBrain.Host_SendMotherBrainUpdateMessage(motherBrain.motherBrainConfig.GetPrio, normalCount, optimalCount, norm,
                                minOnlineNormal, maxOnlineNormal, false, false);

                            // Every seat is checked, empty ones included, by resolving its local
                            // instance id and then that instance's id again. Only machines that
                            // are on are started.
                            foreach (var container in motherBrain.mainConveyor.seats)
                            {
                                var instanceEntry = NetworkLibrary.GetGenericMachineInstance(container.data.localInstanceID);
                                var checkMachine = NetworkLibrary.GetGenericMachineInstance(instanceEntry.instanceId);
                                if (checkMachine.GetCommonInfo().isOn)
                                {
                                    // A merged container whose action is not already release is
                                    // released before its process starts.
                                    if (container.merged && container.mergedAction != "release")
                                        SlottedContainer.MergedContainerPowerAction(container, "release");

                                    if (machineToActivate.machineType != MachineTypeEnum.Accelerator)
                                        container.StartProcess();
                                    else
                                        container.ApplyAcceleratorTracks(false);
                                }
                            }

                            // Walks the seats in order, and each filled seat spends one unit of
                            // availableCount. Once the budget is used up, every further filled
                            // seat is counted and, on the host, set inactive. With 5 filled seats
                            // and a budget of 2, the last 3 are counted. availableCount is changed
                            // through ref.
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
                                        else {
                                        availableCount--;
                                        }
                                    }
                                        
                                }
                                return count;
                            }
                        }
                    }

                    //Secondary Mother Brains Checking to see if the machine is not under a Mother Brain but still is influencing power and then updates the power of the machines
                    var resultsID_Ignore = MotherBrain.GetMotherBrains(1, machineToActivate, out MotherBrain results, out MotherBrain ignoreResults, out MotherBrain SearchedColls);
                    // When the search returns a second mother brain that differs from the owner,
                    // its power data is refreshed and the containers under it are checked with
                    // release.
                    if (!(ignoreResults is null) && !(motherBrain == ignoreResults))
                    {
                        ignoreResults.UpdatePowerDataForMotherBrain(ref norm, MotherBrainConfig.MotherBrainSortType.Normalized);
                        ignoreResults.checkForMachinesUnderSlottedContainers("release");
                    }

                        // The owning brain's power data is refreshed once more at the end of each
                        // run.
                        motherBrain?.UpdatePowerDataForMotherBrain(ref norm, MotherBrainConfig.MotherBrainSortType.Normalized);
                }
            }
        }
        
        // The gas effect is shown only for machines that are not local. The loop stops at the
        // first gas resource, so at most one effect spawns per activation.
        if (!NetworkLibrary.IsLocalMachine(ref machineToActivate))
        {
            if (machineToActivate.machineType == MachineTypeEnum.Assembler)
            {
                var assembler = machineToActivate.Get<AssemblerInstance>();
                foreach (var i in assembler.GetInputInventory().resources)
                {
                    if (!i.isEmpty)
                    {
                        if (i.resourceInfo.type == ResType.Gas)
                        {
                            var eyeParticles =
                                ParticleSpawner.SpawnParticles("EnergyPulseEmissionTrail", machineGameObject.transform.position);
                            var cam = eyeParticles.GetComponent<ParticleSystemCameraCollision>();
                            if (cam)
                            {
                                cam.enabled = true;
                                cam.manualMode = true;
                                cam.OffsetBlockModeByID(0, 4f, 0, -Vector3.up * 3f);
                                cam.manualMode = false;
                            }

                            break;
                        }
                    }
                }
            }
        }

        return true;
    }

    public override string ToString()
    {
        return $"{nameof(machineId)}: {machineId}";
    }
}
