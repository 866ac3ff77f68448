/// <summary>
/// Interface that adds no members to IUntypedMachineInstance, only constraints on T and V.
/// </summary>
public interface IGenericVisualMachineInstance<T, V> : IUntypedMachineInstance where T : struct where V : BuilderInfo
{
}
