public class GridManager
{
    public static bool IsPowerStepperAt(UnityEngine.Vector3Int originGridCoord)
    {
        MachineManager manager = MachineManager.Instance;
        return manager != null && manager.TryGetMachineAt(originGridCoord, out GenericMachineInstanceRef machineRef) && machineRef.machineType == MachineTypeEnum.VoltageStepper;
    }
}
