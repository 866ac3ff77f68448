/// <summary>
/// Deref gets a conveyor from a generic reference, or the default value when the reference is
/// invalid or points to another machine type. GetMachineList casts a typed reference's list to
/// ConveyorMachineList.
/// </summary>
public static class ConveyorExtensions
{
    public static ConveyorInstance Deref(this GenericMachineInstanceRef machineRef)
    {
        return machineRef.isValid && machineRef.machineType == MachineTypeEnum.Conveyor ? machineRef.Get<ConveyorInstance>() : default;
    }

    public static ConveyorMachineList GetMachineList(this MachineInstanceRef<ConveyorInstance> machineRef)
    {
        return (ConveyorMachineList)machineRef.instListRef;
    }
}
