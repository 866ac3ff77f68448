/*
 * Quarter-turn helpers that snap a rotation's Y Euler angle to a step from 0 to 3, plus a generic
 * method whose body is empty.
 */
using UnityEngine;

public static class HelperFunctions
{
    public struct ThreeAxisRotation
    {
        public int rot90;
    }

    public static ThreeAxisRotation ThreeAxisRotTo(Quaternion rotation)
    {
        // 270° gives 3, while 350° rounds to 4 and wraps to 0.
        return new ThreeAxisRotation { rot90 = ((Mathf.RoundToInt(rotation.eulerAngles.y / 90f) % 4) + 4) % 4 };
    }

    public static void TransRotScaleBlank<T>(ref T inst, ref Matrix4x4 matrix)
    {
    }
}
