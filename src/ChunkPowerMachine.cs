/*
 * Maps a voxel's x and z coordinates to a flat column number over 16-wide chunks, with 1024
 * columns per row; y is ignored.
 */
using UnityEngine;

public static class ChunkPowerMachine
{
    public const int chunkSize = 16;
    public const int chunkColumnsPerRow = 1024;

    public static void GetChunkColNum(int x, int y, int z, out int chunkColNum)
    {
        // Flooring keeps negative coordinates in the chunk below. For example, x=-1 and z=33 give
        // -1 + 2*1024 = 2047.
        chunkColNum = Mathf.FloorToInt((float)x / chunkSize) + Mathf.FloorToInt((float)z / chunkSize) * chunkColumnsPerRow;
    }
}
