/*
 * Wraps a Matrix4x4 so that a plain matrix converts implicitly into the struct and can be read
 * back through an out parameter.
 */
using UnityEngine;

public struct CableMatrixStruct
{
    public Matrix4x4 matrix;

    public void GetMatrix(out Matrix4x4 result)
    {
        result = matrix;
    }

    public static implicit operator CableMatrixStruct(Matrix4x4 matrix)
    {
        return new CableMatrixStruct { matrix = matrix };
    }
}
