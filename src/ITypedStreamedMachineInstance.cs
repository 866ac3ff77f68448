/// <summary>
/// Ties a streamed machine instance to its typed definition object.
/// </summary>
public interface ITypedStreamedMachineInstance<T, V> : IStreamedMachineInstance where T : struct, IMachineInstance<T, V> where V : MachineDefinition<T, V>
{
    V definition { get; }
}
