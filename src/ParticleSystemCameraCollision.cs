/*
 * Keeps per-block offset settings keyed by block id, but records them only while manual mode is
 * on.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParticleSystemCameraCollision : MonoBehaviour
{
    public struct BlockOffset
    {
        public float distance;
        public int mode;
        public Vector3 offset;
    }

    public bool manualMode;
    public readonly Dictionary<int, BlockOffset> blockOffsets = new Dictionary<int, BlockOffset>();

    public void OffsetBlockModeByID(int blockId, float distance, int mode, Vector3 offset)
    {
        // Calls made while manualMode is false are dropped; for a given id a later call overwrites
        // the earlier entry.
        if (manualMode)
            blockOffsets[blockId] = new BlockOffset { distance = distance, mode = mode, offset = offset };
    }
}
