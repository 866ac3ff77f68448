/*
 * Gives each machine one shared power-state object, cached statically by its list and instance id,
 * so repeated For calls return the same object and keep its event subscribers. powered reads power
 * info live. occludedPower is a separate flag, and only actual changes to it raise
 * occludedPowerChanged. For returns null for invalid references.
 */
using System;
using System.Collections.Generic;

public class MachinePowerState
{
    static readonly Dictionary<(IMachineList, uint), MachinePowerState> states = new Dictionary<(IMachineList, uint), MachinePowerState>();

    public GenericMachineInstanceRef machineRef;
    public bool occludedPower;

    public event Action<bool> occludedPowerChanged;

    public bool powered => machineRef.isValid && machineRef.GetPowerInfo().hasValidPower;

    public static MachinePowerState For(GenericMachineInstanceRef machineRef)
    {
        if (!machineRef.isValid)
            return null;
        if (!states.TryGetValue((machineRef.instListRef, machineRef.instanceId), out MachinePowerState state))
            states[(machineRef.instListRef, machineRef.instanceId)] = state = new MachinePowerState { machineRef = machineRef };
        return state;
    }

    public T GetComponentInParent<T>()
    {
        return machineRef.GetInstance().GetComponentInParent<T>();
    }

    public void SetOccludedPower(bool occluded)
    {
        if (occludedPower == occluded)
            return;
        occludedPower = occluded;
        occludedPowerChanged?.Invoke(occluded);
    }
}
