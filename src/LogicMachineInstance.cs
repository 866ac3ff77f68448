/// <summary>
/// Holds the machine reference that this logic instance targets.
/// </summary>
public class LogicMachineInstance
{
	public GenericMachineInstanceRef LogicTarget;
}
