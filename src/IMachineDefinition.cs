/*
 * Contract for a machine type's definition: its type, its machine list, registration with
 * MachineManager, resources returned on deconstruction and per-inventory add validation.
 */
using System.Collections.Generic;

public interface IMachineDefinition
{
    MachineTypeEnum GetInstanceType();

    IMachineList GetMachineList();

    void Register(MachineManager machineManager);

    List<ResourceStack> GetAllResourcesOnDeconstruct(in GenericMachineInstanceRef machineRef);

    AddResourceValidationType GetAddResourcesValidation(int inventoryIndex);
}
