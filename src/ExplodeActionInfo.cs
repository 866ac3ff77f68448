/*
 * Client effect of an explosion: it clears the voxel type of every cell within the sphere, then
 * tells the machine manager about the changed box around it.
 */
using System;
using UnityEngine;

[Serializable]
public class ExplodeActionInfo : NetworkActionInfo
{
    public const float MAX_RADIUS = 20f;

    public Vector3 position;
    public float radius;

    public override void ProcessOnClient()
    {
        foreach (Vector3Int cell in World.GetVoxelsWithinSphere(position, radius))
            GameData.voxelTypes.Remove(cell);
        // The box spans position minus and plus radius on each axis, converted to cells.
        MachineManager.Instance?.Notify_TerrainChanged(World.WorldToCell(position - Vector3.one * radius), World.WorldToCell(position + Vector3.one * radius), senderDisplayNameRichText);
    }

    public override string ToString()
    {
        return $"{nameof(position)}: {position}, {nameof(radius)}: {radius}";
    }
}
