/// <summary>
/// Maps each MachineTypeGroup to a fixed set of MachineTypeEnum values, so callers can ask whether
/// a machine type belongs to a group.
/// </summary>
public static class MachineTypeGroupExtensions
{
    public static bool Contains(this MachineTypeGroup group, MachineTypeEnum machineType)
    {
        switch (group)
        {
            case MachineTypeGroup.PowerConsumers:
                // Eight machine types count as power consumers; any type not listed here returns
                // false, gearbox types included.
                return machineType == MachineTypeEnum.Assembler || machineType == MachineTypeEnum.BlastSmelter || machineType == MachineTypeEnum.Thresher
                    || machineType == MachineTypeEnum.Planter || machineType == MachineTypeEnum.Inserter || machineType == MachineTypeEnum.Conveyor
                    || machineType == MachineTypeEnum.TeleporterPad || machineType == MachineTypeEnum.ProductionTerminal;
            case MachineTypeGroup.Gearboxes:
                return machineType == MachineTypeEnum.Axle || machineType == MachineTypeEnum.VoltageStepper;
            default:
                // Group values outside the two handled cases contain no machine type.
                return false;
        }
    }
}
