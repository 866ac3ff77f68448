/// <summary>
/// Abstract menu base that adds nothing to MachineMenuUI for the same type.
/// </summary>
public abstract class MachineMenuWithInventoryUI<T> : MachineMenuUI<T> where T : struct, IMachineInstance<T>
{
}
