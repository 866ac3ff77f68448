/*
 * Bundles six int index lists, paired as added and removed for general, map and collider entries.
 * Create allocates all six empty with the Persistent allocator, so they live until they are
 * disposed. Clear empties them in place so they can be reused for the next batch.
 */
using Unity.Collections;

/// <summary>
/// Copies of this struct share the same native lists, because each NativeList is a handle to
/// unmanaged memory.
/// </summary>
public struct VisibilityData
{
    public NativeList<int> addedIndices;
    public NativeList<int> removedIndices;
    public NativeList<int> addedMapIndices;
    public NativeList<int> removedMapIndices;
    public NativeList<int> addedColliderIndices;
    public NativeList<int> removedColliderIndices;

    public static VisibilityData Create()
    {
        return new VisibilityData
        {
            addedIndices = new NativeList<int>(0, Allocator.Persistent),
            removedIndices = new NativeList<int>(0, Allocator.Persistent),
            addedMapIndices = new NativeList<int>(0, Allocator.Persistent),
            removedMapIndices = new NativeList<int>(0, Allocator.Persistent),
            addedColliderIndices = new NativeList<int>(0, Allocator.Persistent),
            removedColliderIndices = new NativeList<int>(0, Allocator.Persistent)
        };
    }

    public void Clear()
    {
        addedIndices.Clear();
        removedIndices.Clear();
        addedMapIndices.Clear();
        removedMapIndices.Clear();
        addedColliderIndices.Clear();
        removedColliderIndices.Clear();
    }
}
