/*
 * Flags enum using 20 bits: twelve edge flags in bits 0–11 and eight corner flags in bits 12–19.
 * Each is named by combining LX/HX, LY/HY and LZ/HZ, and values combine with bitwise OR.
 */
using System;

[Flags]
public enum DiagonalsConnections : int
{
    NONE = 0,
    Edge_LY_HZ = 1 << 0,
    Edge_LY_HX = 1 << 1,
    Edge_LY_LZ = 1 << 2,
    Edge_LY_LX = 1 << 3,

    Edge_HY_HZ = 1 << 4,
    Edge_HY_HX = 1 << 5,
    Edge_HY_LZ = 1 << 6,
    Edge_HY_LX = 1 << 7,


    Edge_HX_HZ = 1 << 8,
    Edge_HX_LZ = 1 << 9,

    Edge_LX_LZ = 1 << 10,
    Edge_LX_HZ = 1 << 11,

    Corner_LY_HX_HZ = 1 << 12,
    Corner_LY_HX_LZ = 1 << 13,
    Corner_LY_LX_LZ = 1 << 14,
    Corner_LY_LX_HZ = 1 << 15,

    Corner_HY_HX_HZ = 1 << 16,
    Corner_HY_HX_LZ = 1 << 17,
    Corner_HY_LX_LZ = 1 << 18,
    Corner_HY_LX_HZ = 1 << 19
}
