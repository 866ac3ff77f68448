/// <summary>
/// Menu interaction for transit poles, taking all behaviour from MachineMenuInteraction.
/// </summary>
public class TransitPoleMenuInteraction : MachineMenuInteraction
{
}
