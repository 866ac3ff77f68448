using Unity.Collections;

public struct LocalMatrixUpdateData
{
    public NativeList<int> collidersToUpdate;
    public int updatedCount;
}
