/// <summary>
/// Gives by-reference access to one struct type of machine instance by index, plus a check that an
/// index matches an instance id.
/// </summary>
public interface ITypedMachineList<T> where T : struct, IMachineInstance<T>
{
    ref T GetIndex(int index);

    bool VerifyIndex(int index, uint instanceId);
}
