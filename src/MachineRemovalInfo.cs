/// <summary>
/// Pairs a machine reference with its save data; the constructor only stores both.
/// </summary>
public struct MachineRemovalInfo
{
    public GenericMachineInstanceRef machine;
    public SaveState.BuildableSaveData data;

    public MachineRemovalInfo(GenericMachineInstanceRef machine, SaveState.BuildableSaveData data)
    {
        this.machine = machine;
        this.data = data;
    }
}
