/// <summary>
/// Exposes a machine's inventory count and grid info without its generic types.
/// </summary>
public interface IUntypedMachineInstance
{
    int numInventories { get; }

    GridInfo GetMyGridInfo();
}
