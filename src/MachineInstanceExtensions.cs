/*
 * Helpers over machine instances. A machine type is resolved from the instance struct's type name
 * and cached per type. A running check reads the grid's active flag. A GameObject is created on
 * demand for a machine reference and stored in its common info.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class MachineInstanceExtensions
{
    static readonly Dictionary<Type, MachineTypeEnum> machineTypes = new Dictionary<Type, MachineTypeEnum>();

    public static MachineTypeEnum GetMachineType<T>(this T inst) where T : struct, IUntypedMachineInstance
    {
        Type type = typeof(T);
        // The parse runs once per struct type; later calls read the cache.
        if (!machineTypes.TryGetValue(type, out MachineTypeEnum machineType))
        {
            // Strips a trailing "Instance" from the type name and parses the rest as the enum, so
            // a type named FooInstance looks up Foo. A name that does not parse is cached as None.
            string name = type.Name.EndsWith("Instance") ? type.Name.Substring(0, type.Name.Length - "Instance".Length) : type.Name;
            machineType = Enum.TryParse(name, out MachineTypeEnum parsed) ? parsed : MachineTypeEnum.None;
            machineTypes[type] = machineType;
        }
        return machineType;
    }

    public static bool IsMachineRunning<T>(this T inst) where T : struct, IUntypedMachineInstance
    {
        // Running means only that the grid info is marked active.
        return inst.GetMyGridInfo().isActive;
    }

    /// <summary>
    /// Makes the GameObject on the first call, named after the builder and instance id and placed
    /// at the grid origin with the grid rotation; later calls return the stored one.
    /// </summary>
    public static GameObject GetInstance(this GenericMachineInstanceRef machine)
    {
        ref CommonMachineInfo commonInfo = ref machine.GetCommonInfo();
        // Unity's null check also treats a destroyed object as missing, so a new one is created
        // then.
        if (commonInfo.myGameObject == null)
        {
            commonInfo.myGameObject = new GameObject(machine.GetBuilderInfo().name + " " + machine.instanceId);
            commonInfo.myGameObject.transform.position = machine.GetGridInfo().originGridCoord;
            commonInfo.myGameObject.transform.rotation = machine.GetGridInfo().rotation;
        }
        return commonInfo.myGameObject;
    }
}
