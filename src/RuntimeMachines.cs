/*
 * Asset holding a matrix buffer that starts as an empty array, not null.
 */
using UnityEngine;

public class RuntimeMachines : ScriptableObject
{
    public class DynamicMatrices
    {
        public Matrix4x4[] Matrices = new Matrix4x4[0];
    }

    public DynamicMatrices dynamicMatricesManager = new DynamicMatrices();
}
