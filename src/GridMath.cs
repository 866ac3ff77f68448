/*
 * Grid helpers that rotate a width/length offset by quarter turns about Y and map an index of 0–5
 * to one of six unit axis directions.
 */
using UnityEngine;

public static class GridMath
{
    public static Vector3 OnOff12DTransform(int width, int length, int rot90)
    {
        // Width lies on X and length on Z. With rot90 at 1, (2,0,3) becomes (3,0,-2).
        return Quaternion.Euler(0f, 90f * rot90, 0f) * new Vector3(width, 0f, length);
    }

    public static Vector3 OnOff12DTransform(Vector2Int offset, int rot90)
    {
        return OnOff12DTransform(offset.x, offset.y, rot90);
    }

    public static Vector3Int ConvertBitsToV3IntDirection(int bits)
    {
        switch (bits)
        {
            case 0: return new Vector3Int(1, 0, 0);
            case 1: return new Vector3Int(-1, 0, 0);
            case 2: return new Vector3Int(0, 1, 0);
            case 3: return new Vector3Int(0, -1, 0);
            case 4: return new Vector3Int(0, 0, 1);
            // Any index other than 0–4, 5 and negatives included, falls through to -Z.
            default: return new Vector3Int(0, 0, -1);
        }
    }
}
