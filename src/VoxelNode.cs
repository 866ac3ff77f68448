/*
 * Links a voxel coordinate to an indicator object and a machine reference.
 */
using UnityEngine;

public struct VoxelNode
{
    public Vector3Int coord;
    public GameObject indicatorRef;
    public GenericMachineInstanceRef machine;
}
