public partial class RepairInfo
{
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void ProcessOnClient()
    {
        GenericMachineInstanceRef machine = NetworkLibrary.GetGenericMachineInstance(machineID);
        // Unknown machine IDs are ignored; otherwise the machine is switched on and its status
        // reset to Nominal.
        if (!machine.isValid)
        {
            return;
        }
        machine.GetCommonInfo().isOn = true;
        machine.GetPowerInfo().machineInstanceStat = MachineInstanceStatus.Nominal;
    }
}
