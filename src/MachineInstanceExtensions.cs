using System;
using System.Collections.Generic;

public static class MachineInstanceExtensions
{
    static readonly Dictionary<Type, MachineTypeEnum> machineTypes = new Dictionary<Type, MachineTypeEnum>();

    public static MachineTypeEnum GetMachineType<T>(this T inst) where T : struct, IUntypedMachineInstance
    {
        Type type = typeof(T);
        if (!machineTypes.TryGetValue(type, out MachineTypeEnum machineType))
        {
            string name = type.Name.EndsWith("Instance") ? type.Name.Substring(0, type.Name.Length - "Instance".Length) : type.Name;
            machineType = Enum.TryParse(name, out MachineTypeEnum parsed) ? parsed : MachineTypeEnum.None;
            machineTypes[type] = machineType;
        }
        return machineType;
    }

    public static bool IsMachineRunning<T>(this T inst) where T : struct, IUntypedMachineInstance
    {
        return inst.GetMyGridInfo().isActive;
    }
}
