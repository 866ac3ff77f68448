/// <summary>
/// Visuals component bound to inserter instances and definitions, adding no members of its own.
/// </summary>
public class InserterVisuals : MachineVisuals<InserterInstance, InserterDefinition>
{
}
