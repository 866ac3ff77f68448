/*
 * Data for one hit: a voxel cell, a damage amount, and force and surface vectors.
 */
using UnityEngine;

public struct HitStruct
{
    public Vector3Int coord;
    public int damage;
    public Vector3 hitForce;
    public Vector3 hitSurface;
}
