/*
 * Creates a RuntimeMachines entry for every MachineTypeEnum value at construction, so
 * individualMachineAssets holds an entry for each type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MachineManagerInfo
{
    public GameObject prefab;
    public readonly Dictionary<MachineTypeEnum, RuntimeMachines> individualMachineAssets = new Dictionary<MachineTypeEnum, RuntimeMachines>();

    public MachineManagerInfo()
    {
        foreach (MachineTypeEnum machineType in Enum.GetValues(typeof(MachineTypeEnum)))
            individualMachineAssets[machineType] = new RuntimeMachines();
    }
}
