/*
 * Static singleton world, set on Awake, that also keeps static tables of asteroids and per-player
 * fragments. It converts world positions to voxel cells by dividing by cellSize and flooring, and
 * uses size 1 when no instance exists. The sphere query, raycast pick and neighbour listing all
 * build on that conversion.
 */
using System.Collections.Generic;
using UnityEngine;
using Voxeland5;

public partial class World : MonoBehaviour
{
    public static World ins;
    public static bool IsUsingOffsetAdjustedCoordinateSystem;
    public static Vector3Int ChunkCoordOffset;
    public static Vector3Int appliedCoordOffset;
    public static readonly List<Asteroid> asteroids = new List<Asteroid>();
    public static readonly Dictionary<string, HashSet<string>> playerFragments = new Dictionary<string, HashSet<string>>();

    public Voxeland currentTerrain;
    public Voxeland currentTerrainEx;
    public Bounds bounds;
    public float cellSize = 1f;

    /// <summary>
    /// Looks the layer up by name on every read; Unity returns -1 if no layer has that name.
    /// </summary>
    public int destructibleLayer => LayerMask.NameToLayer("Destructible");

    public Vector2 voxelLandmassStaticMid => new Vector2(bounds.center.x, bounds.center.z);

    public void Awake()
    {
        ins = this;
    }

    /// <summary>
    /// Returns the instance only when its bounds contain the position; otherwise it returns null,
    /// which includes the case where no world has awakened yet.
    /// </summary>
    public static World GetLevelData(Vector3 position)
    {
        return ins != null && ins.bounds.Contains(position) ? ins : null;
    }

    public static void AdjustForChunkCoordOffset(Vector3Int offset)
    {
        appliedCoordOffset = offset;
    }

    /// <summary>
    /// Appends new asteroids, each with a uid equal to its index, until the index exists. On an
    /// empty list, index 2 creates uids 0, 1 and 2. A negative index adds nothing and makes the
    /// indexer throw.
    /// </summary>
    public static Asteroid GetLocalAsteroid(int index)
    {
        while (asteroids.Count <= index)
            asteroids.Add(new Asteroid { uid = asteroids.Count });
        return asteroids[index];
    }

    /// <summary>
    /// A null player is stored under the empty string. Each entry is "uid:fragment", so asteroid 3
    /// with fragment "a" gives "3:a", and the set ignores repeats.
    /// </summary>
    public static void CachePlayerFragment(string player, int asteroidUid, string fragment)
    {
        if (!playerFragments.TryGetValue(player ?? string.Empty, out HashSet<string> fragments))
            playerFragments[player ?? string.Empty] = fragments = new HashSet<string>();
        fragments.Add(asteroidUid + ":" + fragment);
    }

    /// <summary>
    /// Floors rather than truncates, so with size 1 the position (-0.5, 2.9, 3) maps to cell (-1,
    /// 2, 3).
    /// </summary>
    public static Vector3Int WorldToCell(Vector3 position)
    {
        float size = ins != null ? ins.cellSize : 1f;
        return new Vector3Int(Mathf.FloorToInt(position.x / size), Mathf.FloorToInt(position.y / size), Mathf.FloorToInt(position.z / size));
    }

    /// <summary>
    /// Scans the cells covering the sphere's bounding box and lazily yields only those whose
    /// centres lie within radius, so a cell that is only partly inside is skipped.
    /// </summary>
    public static IEnumerable<Vector3Int> GetVoxelsWithinSphere(Vector3 center, float radius)
    {
        float size = ins != null ? ins.cellSize : 1f;
        Vector3Int min = WorldToCell(center - Vector3.one * radius);
        Vector3Int max = WorldToCell(center + Vector3.one * radius);
        for (int x = min.x; x <= max.x; x++)
        {
            for (int y = min.y; y <= max.y; y++)
            {
                for (int z = min.z; z <= max.z; z++)
                {
                    // With size 2, cell (1,0,0) has its centre at (3,1,1).
                    Vector3 cellCenter = new Vector3((x + 0.5f) * size, (y + 0.5f) * size, (z + 0.5f) * size);
                    if ((cellCenter - center).sqrMagnitude <= radius * radius)
                        yield return new Vector3Int(x, y, z);
                }
            }
        }
    }

    public bool GetVoxelGlobalCoordinate(Ray ray, out Vector3Int coord, float maxDistance)
    {
        if (Physics.Raycast(ray, out RaycastHit hit, maxDistance))
        {
            // Steps half a cell against the hit normal, so the point lands inside the struck voxel
            // rather than in the empty cell in front of it.
            coord = WorldToCell(hit.point - hit.normal * (cellSize * 0.5f));
            return true;
        }
        coord = new Vector3Int(-1, -1, -1);
        return false;
    }

    public VoxelMaterial GetVoxelByGlobalCoordinate(Vector3Int coord)
    {
        return GameData.voxelTypes.TryGetValue(coord, out VoxelMaterial voxel) ? voxel : VoxelMaterial.Air;
    }

    /// <summary>
    /// Lists the (2r+1)^3 cube around center without center itself, so radius 1 gives 26 coords;
    /// radius 0 or a negative radius gives an empty array.
    /// </summary>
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
