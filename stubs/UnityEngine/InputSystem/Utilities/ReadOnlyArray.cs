// Stand-in for UnityEngine.InputSystem.Utilities.ReadOnlyArray: a read-only view of an array; callers only import its namespace.
namespace UnityEngine.InputSystem.Utilities
{
    public struct ReadOnlyArray<TValue>
    {
    }
}
