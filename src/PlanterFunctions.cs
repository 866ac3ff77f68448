/// <summary>
/// Adds nothing to its base class; PlanterDefinition casts funcContainer to this type to take
/// resources.
/// </summary>
public class PlanterFunctions : FunctionContainerForMachineInstance<PlanterInstance>
{
}
