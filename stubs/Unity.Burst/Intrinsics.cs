// Stand-in for the Unity.Burst.Intrinsics namespace: the game imports it, and calls nothing in it.
namespace Unity.Burst.Intrinsics
{
    static class X86
    {
    }
}
