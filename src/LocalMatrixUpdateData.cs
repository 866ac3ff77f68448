/*
 * Bundles a native list of colliders to refresh, each given by an index and a multi-collider flag,
 * with stored local matrices, elongation values and an updated count.
 */
using Unity.Collections;
using UnityEngine;

public struct LocalMatrixUpdateData
{
    public struct ColliderToUpdate
    {
        public int index;
        public bool isMultiCollider;
    }

    public struct LocalMatrixMemory
    {
        public Matrix4x4 localMatrix;
        public float elongationUpdate;
    }

    public NativeList<ColliderToUpdate> collidersToUpdate;
    public LocalMatrixMemory[] localMatricesMemory;
    public int updatedCount;
}
