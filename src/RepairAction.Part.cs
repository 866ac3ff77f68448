public partial class RepairAction
{
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override bool ProcessOnHost(Mirror.NetworkConnectionToClient sender)
    {
        // The host approves the repair only if the sender's identity may interact with the machine
        // in info.machineID.
        GenericMachineInstanceRef machine = NetworkLibrary.GetGenericMachineInstance(info.machineID);
        return sender.identity.Server_HasPermissionsToInteractWith(machine);
    }
}
