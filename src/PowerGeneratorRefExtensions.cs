/// <summary>
/// Extension helpers for generator refs that do nothing on invalid refs: one refreshes power output
/// and registers the axle connector, the other hands a crank state change to the definition.
/// </summary>
public static class PowerGeneratorRefExtensions
{
    public static void RunEarlyPowerSetting(this MachineInstanceRef<PowerGeneratorInstance> instRef)
    {
        if (!instRef.isValid)
            return;
        ref PowerGeneratorInstance inst = ref instRef.Get();
        inst.RefreshPowerOutput();
        FunctionContainerForMachineInstance<PowerGeneratorInstance> funcs = inst.myDef.funcContainer;
        // Checks membership first, so repeated calls never add the same connector twice.
        if (inst.axleConnector != null && !funcs.visibleAxleConnectors.Contains(inst.axleConnector))
            funcs.visibleAxleConnectors.Add(inst.axleConnector);
    }

    public static void CallOnCrankStateChange(this MachineInstanceRef<PowerGeneratorInstance> instRef)
    {
        if (instRef.isValid)
            instRef.Get().myDef.RaiseCrankStateChange(instRef);
    }
}
