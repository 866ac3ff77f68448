/*
 * Wraps generator crank callbacks into machine references and raises one shared event for them,
 * and exposes the definition's machine list.
 */
using System;

public partial class PowerGeneratorDefinition
{
    public const int MAX_AXLE_LENGTH = 8;

    /// <summary>
    /// NonSerialized, so it is never written into serialized data.
    /// </summary>
    [NonSerialized] public GenericMachineInstanceRef nearbyMachine;

    public event Action<GenericMachineInstanceRef> crankStateChanged;

    public MachineInstanceList<PowerGeneratorInstance, PowerGeneratorDefinition> instListRef => machineList;

    public void OnCranked(ITypedMachineList<PowerGeneratorInstance> list, int index)
    {
        // Cranking and crank activation raise the same event with the same reference shape.
        RaiseCrankStateChange(new MachineInstanceRef<PowerGeneratorInstance>(list, index));
    }

    public void OnCrankActivated(ITypedMachineList<PowerGeneratorInstance> list, int index)
    {
        RaiseCrankStateChange(new MachineInstanceRef<PowerGeneratorInstance>(list, index));
    }

    public void RaiseCrankStateChange(MachineInstanceRef<PowerGeneratorInstance> instRef)
    {
        // With no subscribers the null-conditional invoke does nothing.
        crankStateChanged?.Invoke(instRef);
    }
}
