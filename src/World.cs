using System.Collections.Generic;
using UnityEngine;
using Voxeland5;

public class World : MonoBehaviour
{
    public static World ins;

    public Voxeland currentTerrain;
    public Voxeland currentTerrainEx;
    public Bounds bounds;
    public float cellSize = 1f;
    public readonly Dictionary<Vector3Int, VoxelMaterial> voxels = new Dictionary<Vector3Int, VoxelMaterial>();

    public int destructibleLayer => LayerMask.NameToLayer("Destructible");

    public Vector2 voxelLandmassStaticMid => new Vector2(bounds.center.x, bounds.center.z);

    public void Awake()
    {
        ins = this;
    }

    public static World GetLevelData(Vector3 position)
    {
        return ins != null && ins.bounds.Contains(position) ? ins : null;
    }

    public static Vector3Int WorldToCell(Vector3 position)
    {
        float size = ins != null ? ins.cellSize : 1f;
        return new Vector3Int(Mathf.FloorToInt(position.x / size), Mathf.FloorToInt(position.y / size), Mathf.FloorToInt(position.z / size));
    }

    public bool GetVoxelGlobalCoordinate(Ray ray, out Vector3Int coord, float maxDistance)
    {
        if (Physics.Raycast(ray, out RaycastHit hit, maxDistance))
        {
            coord = WorldToCell(hit.point - hit.normal * (cellSize * 0.5f));
            return true;
        }
        coord = new Vector3Int(-1, -1, -1);
        return false;
    }

    public VoxelMaterial GetVoxelByGlobalCoordinate(Vector3Int coord)
    {
        return voxels.TryGetValue(coord, out VoxelMaterial voxel) ? voxel : VoxelMaterial.Air;
    }

    public Vector3Int[] GetNearbyCoords(Vector3Int center, int radius)
    {
        List<Vector3Int> coords = new List<Vector3Int>();
        for (int x = -radius; x <= radius; x++)
        {
            for (int y = -radius; y <= radius; y++)
            {
                for (int z = -radius; z <= radius; z++)
                {
                    if (x != 0 || y != 0 || z != 0)
                    {
                        coords.Add(new Vector3Int(center.x + x, center.y + y, center.z + z));
                    }
                }
            }
        }
        return coords.ToArray();
    }
}
