/*
 * Holds a single matrix field named for the cable's end.
 */
using UnityEngine;

public struct CableVisualData
{
    public Matrix4x4 endCableMatrix;
}
