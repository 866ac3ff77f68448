/*
 * Nested per-instance data: position, yaw and variation index.
 */
using UnityEngine;

public class MachineMatrices
{
    public struct MatrixInstData
    {
        public Vector3 position;
        public int yawRotation;
        public VariationIndex variationIndex;
    }
}
