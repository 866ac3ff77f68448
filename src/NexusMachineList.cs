/// <summary>
/// Concrete list type for nexus instances, adding nothing to its generic base.
/// </summary>
public class NexusMachineList : MachineInstanceList<NexusInstance, NexusDefinition>
{
}
