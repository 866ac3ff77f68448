/*
 * Adds the manager's outward operations on top of its id and cell maps: id lookups, transforms,
 * quarter-turn rotation, placement checks, server builds and erases, client-predicted builds and
 * spatial queries. Every lookup goes through TryGetMachineRef or TryGetMachineAt, so only
 * references that still report valid are returned. A build either replaces an existing machine
 * through its builder or makes a fresh one through Build. Predicted client builds are recorded per
 * action id until TryDestroyClientMachine removes them.
 */
using System;
using System.Collections.Generic;
using Mirror;
using UnityEngine;

public partial class MachineManager
{
    [Serializable]
    public class BuildingProfile
    {
        public float furthestPlacementDistance;
    }

    public readonly Dictionary<int, BuildingProfile> buildings = new Dictionary<int, BuildingProfile>();
    /// <summary>
    /// Ids of machines built on a client ahead of confirmation, grouped by the action id that
    /// created them; several builds under one action accumulate.
    /// </summary>
    public readonly Dictionary<string, List<uint>> predictedMachinesByAction = new Dictionary<string, List<uint>>();
    public readonly List<Vector3> structureChanges = new List<Vector3>();
    public readonly List<(Vector3Int min, Vector3Int max)> terrainChanges = new List<(Vector3Int min, Vector3Int max)>();
    public BuilderInfo.BuildMode BuildMode = BuilderInfo.BuildMode.Default;
    public BuilderInfo.BuildMode ClientBuildMode = BuilderInfo.BuildMode.Default;

    /// <summary>
    /// One probe is shared by every transform lookup for a machine without a GameObject, so a
    /// transform returned that way moves on the next such call.
    /// </summary>
    static Transform machineTransformProbe;

    public bool ContainsBuildingWithProfileType(int profileType)
    {
        return buildings.ContainsKey(profileType);
    }

    /// <summary>
    /// False when there is no manager instance or the id has no definition.
    /// </summary>
    public static bool IsWallOrFloor(int resId)
    {
        BuilderInfo definition = Instance != null ? Instance.GetDefinition(resId) : null;
        return definition != null && (definition.builderType == BuilderInfo.BuilderType.FloorBuilder || definition.builderType == BuilderInfo.BuilderType.StructureBuilder);
    }

    /// <summary>
    /// Right 90, Back 180, Left 270; every other value, including None, maps to 0.
    /// </summary>
    public static int FacingToYaw(Direction_6Way facing)
    {
        return facing == Direction_6Way.Right ? 90 : facing == Direction_6Way.Back ? 180 : facing == Direction_6Way.Left ? 270 : 0;
    }

    #region LOOKUP_BY_ID

    /// <summary>
    /// All three id lookups resolve only through TryGetMachineRef, so an id that is unknown or no
    /// longer valid gives false and Null.
    /// </summary>
    public bool FindReservedMachineWithInstanceID(uint machineId, bool returnNullIfServer, out GenericMachineInstanceRef machine)
    {
        return TryGetMachineRef(machineId, out machine);
    }

    public bool FindReservedMachineWithInstanceID(uint machineId, out GenericMachineInstanceRef machine)
    {
        return TryGetMachineRef(machineId, out machine);
    }

    public bool TryGetMachineWithInstanceID(uint machineId, NetworkConnectionToClient sender, out GenericMachineInstanceRef machine)
    {
        return TryGetMachineRef(machineId, out machine);
    }

    /// <summary>
    /// Prefers the machine's own GameObject transform. Otherwise it places the shared probe at the
    /// grid origin and rotation. Returns false only when the id doesn't resolve.
    /// </summary>
    public bool TryGetMachineTransform(uint machineId, out Transform machineTransform)
    {
        machineTransform = null;
        if (!TryGetMachineRef(machineId, out GenericMachineInstanceRef machine))
            return false;
        GameObject machineObject = machine.GetCommonInfo().myGameObject;
        if (machineObject != null)
        {
            machineTransform = machineObject.transform;
            return true;
        }
        if (machineTransformProbe == null)
            machineTransformProbe = new GameObject("Machine Transform Probe").transform;
        GridInfo gridInfo = machine.GetGridInfo();
        machineTransformProbe.position = gridInfo.originGridCoord;
        machineTransformProbe.rotation = gridInfo.rotation;
        machineTransform = machineTransformProbe;
        return true;
    }

    /// <summary>
    /// Rounds the Y euler angle to quarter turns and wraps it into 0..3: 270 gives 3, and 359.6
    /// rounds to 4 and wraps to 0.
    /// </summary>
    public int get_grid_forward_yaw_for_3x3(Transform machineTransform)
    {
        return ((Mathf.RoundToInt(machineTransform.rotation.eulerAngles.y / 90f) % 4) + 4) % 4;
    }

    public bool HasCoreMachineAtPosition(Vector3 position)
    {
        return TryGetMachineAt(World.WorldToCell(position), out GenericMachineInstanceRef machine) && machine.machineType == MachineTypeEnum.MemoryTree;
    }

    #endregion

    #region ROTATE

    public void RotateMachineToDirection(GenericMachineInstanceRef machine, Direction_6Way direction, int targetYaw)
    {
        if (!machine.isValid)
            return;
        // None means targetYaw is used directly; any other direction uses its fixed yaw.
        int yaw = direction == Direction_6Way.None ? targetYaw : FacingToYaw(direction);
        // Difference in quarter turns, wrapped to 0..3. A target of 0 from 270 gives -3, then 1.
        // Integer division drops any remainder, so a difference of -100 becomes -1, then 3.
        int quarterTurns = ((((yaw - machine.GetGridInfo().yawRotation) / 90) % 4) + 4) % 4;
        if (quarterTurns != 0)
            machine.GetBuilderInfo().RotateBy(machine, quarterTurns);
    }

    public void RotateMachineVerticalBelt(GenericMachineInstanceRef machine)
    {
        if (machine.isValid)
            machine.GetBuilderInfo().RotateBy(machine, 1);
    }

    public void FlipMachineDirection(GenericMachineInstanceRef machine)
    {
        if (machine.isValid)
            machine.GetBuilderInfo().RotateBy(machine, 2);
    }

    #endregion

    #region PLACEMENT

    /// <summary>
    /// False for unknown or unbuildable definitions. Otherwise a footprint is built from the
    /// definition, position and facing yaw, and every covered cell must be unoccupied, even where
    /// the occupant could be replaced.
    /// </summary>
    public bool CanPlaceMachineAtPosition(NetworkConnectionToClient sender, int resId, PartitionKey zeroKey, string owner, Vector3Int position, Direction_6Way facing, BuilderInfo.BuildMode buildMode, ColorID color)
    {
        BuilderInfo definition = GetDefinition(resId);
        if (definition == null || definition.cannotBuild)
            return false;
        GridInfo gridInfo = default;
        definition.InitGridInfo(ref gridInfo);
        gridInfo.originGridCoord = position;
        gridInfo.yawRotation = FacingToYaw(facing);
        return IsAreaFree(gridInfo);
    }

    /// <summary>
    /// replaced starts as a copy of key, and only its UID changes, to the occupant's id. Only the
    /// single cell at key.position is checked.
    /// </summary>
    public bool CheckPlacementOverlap(PartitionKey key, out PartitionKey replaced)
    {
        replaced = key;
        if (!TryGetMachineAt(key.position, out GenericMachineInstanceRef machine))
            return false;
        replaced.UID = machine.instanceId;
        return true;
    }

    public bool ValidatePlacementNew(PartitionKey key, out PartitionKey replaced)
    {
        if (!CheckPlacementOverlap(key, out replaced))
            return true;
        // This index cannot miss, because CheckPlacementOverlap returns true only after
        // TryGetMachineRef found the id. An overlap passes only when the occupant has a replace
        // group and allows replacement.
        BuilderInfo existing = machineRefById[replaced.UID].GetBuilderInfo();
        return existing.replaceGroup != null && existing.CanBeReplaced();
    }

    /// <summary>
    /// A non-zero replacedUID that resolves has the occupant's builder make the replacement.
    /// Otherwise, including when replacedUID doesn't resolve, a new machine is built at
    /// gridPosition. machineId stays 0 on failure.
    /// </summary>
    public bool TryBuildMachineAtPositionServer(NetworkConnectionToClient sender, int resId, uint replacedUID, PartitionKey key, int variationId, Vector3Int gridPosition, Vector3 worldPosition, int facing, uint parentId, int colorId, out uint machineId)
    {
        machineId = 0;
        BuilderInfo definition = GetDefinition(resId);
        if (definition == null)
            return false;
        GenericMachineInstanceRef built;
        if (replacedUID != 0 && TryGetMachineRef(replacedUID, out GenericMachineInstanceRef replaced))
            built = replaced.GetBuilderInfo().BuildReplace(replaced, definition, GetNextMachineId(), variationId);
        else
            built = Build(definition, FacingToYaw((Direction_6Way)facing), gridPosition, variationId);
        if (!built.isValid)
            return false;
        machineId = built.instanceId;
        return true;
    }

    public bool TryBuildMachineAtPositionServer(NetworkConnectionToClient sender, int resId, uint replacedUID, PartitionKey key, int variationId, int subTypeId, Vector3Int gridPosition, Direction_6Way facing, uint parentId, ColorID color, out uint machineId)
    {
        return TryBuildMachineAtPositionServer(sender, resId, replacedUID, key, variationId, gridPosition, gridPosition, (int)facing, parentId, (int)color, out machineId);
    }

    public bool TryFakeBuildNetworkAction(string actionID, int resId, Vector3 position, Direction_6Way facing, int variationIndex, out GenericMachineInstanceRef machine, uint machineIdToReplace)
    {
        machine = GenericMachineInstanceRef.Null;
        BuilderInfo definition = GetDefinition(resId);
        if (definition == null)
            return false;
        // Same replace-or-build choice as the server path, but the world position is snapped to a
        // cell first.
        if (machineIdToReplace != 0 && TryGetMachineRef(machineIdToReplace, out GenericMachineInstanceRef replaced))
            machine = replaced.GetBuilderInfo().BuildReplace(replaced, definition, GetNextMachineId(), variationIndex);
        else
            machine = Build(definition, FacingToYaw(facing), World.WorldToCell(position), variationIndex);
        if (!machine.isValid)
            return false;
        if (!predictedMachinesByAction.TryGetValue(actionID, out List<uint> predicted))
            predictedMachinesByAction[actionID] = predicted = new List<uint>();
        predicted.Add(machine.instanceId);
        return true;
    }

    public bool TryDestroyClientMachine(string actionID, uint machineId)
    {
        // The prediction list is kept even when it becomes empty. The erase runs whether or not
        // the id was listed, and its result is returned.
        if (predictedMachinesByAction.TryGetValue(actionID, out List<uint> predicted))
            predicted.Remove(machineId);
        return Erase(machineId);
    }

    public bool TryEraseMachineServer(NetworkConnectionToClient sender, uint machineId, out List<ResourceStack> items)
    {
        if (!TryGetMachineRef(machineId, out _))
        {
            items = new List<ResourceStack>();
            return false;
        }
        items = Deconstruct(machineId);
        return true;
    }

    #endregion

    #region NOTIFY

    public void Notify_StructureChangedAtPosition(Vector3 position)
    {
        structureChanges.Add(position);
    }

    public void Notify_TerrainChanged(Vector3Int min, Vector3Int max, string instigatingPlayer)
    {
        terrainChanges.Add((min, max));
    }

    #endregion
}

public partial class MachineManager
{
    /// <summary>
    /// Scans every occupied cell, and each cell of a multi-cell machine counts separately. Cells
    /// within range are sorted nearest first and cut to maxCount: with the center at the origin and
    /// distSqr 4, (2,0,0) at 4 is kept and (2,1,0) at 5 is not.
    /// </summary>
    public void GetVoxelNodesInRangeSqr(Vector3Int center, float distSqr, int maxCount, out List<Vector3Int> nodesInRange)
    {
        nodesInRange = new List<Vector3Int>();
        foreach (Vector3Int cell in occupiedCells.Keys)
        {
            if (((Vector3)(cell - center)).sqrMagnitude <= distSqr)
                nodesInRange.Add(cell);
        }
        nodesInRange.Sort((a, b) => ((Vector3)(a - center)).sqrMagnitude.CompareTo(((Vector3)(b - center)).sqrMagnitude));
        if (nodesInRange.Count > maxCount)
            nodesInRange.RemoveRange(maxCount, nodesInRange.Count - maxCount);
    }

    public VoxelNode GetVoxelNode(Vector3Int cell)
    {
        if (!TryGetMachineAt(cell, out GenericMachineInstanceRef machineRef))
            return new VoxelNode { coord = cell, machine = GenericMachineInstanceRef.Null };
        return new VoxelNode { coord = cell, machine = machineRef, indicatorRef = machineRef.GetInstance() };
    }

    /// <summary>
    /// Walks layers from the higher endpoint down. On each layer the axis point is interpolated by
    /// how far down the layer lies, and cells in a square of reach ceil(width) around it are kept
    /// if they lie within width horizontally. With top (0,10,0), bottom (4,0,0) and y 5, t is 0.5
    /// and the axis sits at x 2.
    /// </summary>
    public List<GenericMachineInstanceRef> GetMachinesDownwards(Vector3Int top, Vector3Int bottom, float width)
    {
        var machines = new List<GenericMachineInstanceRef>();
        int minY = Mathf.Min(top.y, bottom.y);
        int maxY = Mathf.Max(top.y, bottom.y);
        int reach = Mathf.CeilToInt(width);
        for (int y = maxY; y >= minY; y--)
        {
            float t = maxY == minY ? 0f : (float)(maxY - y) / (maxY - minY);
            // Interpolation runs from the higher endpoint to the lower, whatever the argument
            // order.
            Vector3 axis = Vector3.Lerp(top.y >= bottom.y ? top : bottom, top.y >= bottom.y ? bottom : top, t);
            for (int x = -reach; x <= reach; x++)
            {
                for (int z = -reach; z <= reach; z++)
                {
                    var cell = new Vector3Int(Mathf.RoundToInt(axis.x) + x, y, Mathf.RoundToInt(axis.z) + z);
                    if (new Vector2(cell.x - axis.x, cell.z - axis.z).magnitude > width)
                        continue;
                    if (TryGetMachineAt(cell, out GenericMachineInstanceRef machineRef) && !machines.Contains(machineRef))
                        machines.Add(machineRef);
                }
            }
        }
        return machines;
    }
}
