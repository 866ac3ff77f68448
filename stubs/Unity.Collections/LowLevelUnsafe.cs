// Stand-in for the Unity.Collections.LowLevel.Unsafe namespace: the game imports it, and calls nothing in it.
namespace Unity.Collections.LowLevel.Unsafe
{
    static class UnsafeUtility
    {
    }
}
