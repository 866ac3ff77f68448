// Stand-in for Unity.Collections.Allocator: the lifetime a native container is made with.
namespace Unity.Collections
{
    public enum Allocator
    {
        Persistent = 4
    }
}
