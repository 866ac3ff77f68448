/*
 * Placement helper for building a machine. Each OnUpdate snaps the placement position and rotation
 * to the grid and publishes the result to the grid manager. It also checks whether the area is
 * free and stores the closest machine within three cells on BuildController. The axle helpers then
 * use that shared nearby machine to pick a free port or line up with one. Subclasses can switch on
 * auto-orientation or special coordinates through the virtual flags.
 */
using System.Collections.Generic;
using UnityEngine;

public class MachineInstanceDefaultBuilder : ProceduralBuilder
{
    /// <summary>
    /// Cell radius passed for every side of the nearby-machine search.
    /// </summary>
    public const int NEARBY_MACHINE_RANGE = 3;

    public BuilderInfo _myDef;
    public Vector3 placementPosition;
    public GridInfo originalSnappedGridInfo;
    public GenericMachineInstanceRef nearbyMachine;
    public GameObject materialPreview;
    public bool previewIsClear;
    public Quaternion myBuildingRotation = Quaternion.identity;
    public List<ResourceStack> resourceCostCache = new List<ResourceStack>();
    public GridMarkerView gridMarkerView = new GridMarkerView();
    /// <summary>
    /// Offsets for a cell and its eight neighbours in a 3x3 square, centre first.
    /// </summary>
    public Vector2Int[] lookAroundWaterBuffer =
    {
        new Vector2Int(0, 0), new Vector2Int(-1, 0), new Vector2Int(1, 0),
        new Vector2Int(0, -1), new Vector2Int(0, 1), new Vector2Int(-1, -1),
        new Vector2Int(1, -1), new Vector2Int(-1, 1), new Vector2Int(1, 1)
    };

    public virtual bool useAutoOrientationCoords => false;

    public virtual bool useSpecialCoords => false;

    /// <summary>
    /// Returns null when no definition is set or it is not a T.
    /// </summary>
    public T GetPlaceableDefRef<T>() where T : BuilderInfo
    {
        return _myDef as T;
    }

    public virtual void OnUpdate()
    {
        // Rounds the free position to the nearest grid cell.
        originalSnappedGridInfo.originGridCoord = Vector3Int.RoundToInt(placementPosition);
        // Rounds yaw to the nearest quarter turn and wraps to 0, 90, 180 or 270. E.g. 268 degrees
        // gives round(2.98) = 3, so 270. 350 degrees gives 4, and 4 % 4 = 0, so 0.
        originalSnappedGridInfo.yawRotation = ((Mathf.RoundToInt(myBuildingRotation.eulerAngles.y / 90f) % 4) + 4) % 4 * 90;
        if (_myDef != null)
            _myDef.InitGridInfo(ref originalSnappedGridInfo);
        GridManager.Instance.gridInfoRef = originalSnappedGridInfo;
        MachineManager manager = MachineManager.Instance;
        // With no machine manager, the preview counts as clear.
        previewIsClear = manager == null || manager.IsAreaFree(originalSnappedGridInfo);
        // Stored on BuildController so the axle helpers below read the same machine.
        BuildController.nearbyMachine = FindNearbyMachine(originalSnappedGridInfo.originGridCoord);
        if (materialPreview != null)
        {
            materialPreview.transform.position = placementPosition;
            materialPreview.transform.rotation = myBuildingRotation;
        }
    }

    public virtual void UpdateAllSpecialCoords(BuilderUI builderUi, ref BuilderUI.CubeMarkerPool specialCubePool, Vector3Int gridObjPos, Vector3Int objDimensions, HashSet<Vector3Int> invalidCoords)
    {
    }

    /// <summary>
    /// Gathers machines around the cell and keeps the one whose origin is closest by squared
    /// distance; a tie keeps the first one met. Returns Null when there is no manager or nothing is
    /// found.
    /// </summary>
    public GenericMachineInstanceRef FindNearbyMachine(Vector3Int cell)
    {
        GenericMachineInstanceRef closest = GenericMachineInstanceRef.Null;
        MachineManager manager = MachineManager.Instance;
        if (manager == null)
            return closest;
        HashSet<GenericMachineInstanceRef> found = new HashSet<GenericMachineInstanceRef>();
        manager.CollectMachinesInArea(cell, NEARBY_MACHINE_RANGE, NEARBY_MACHINE_RANGE, NEARBY_MACHINE_RANGE, NEARBY_MACHINE_RANGE, found);
        float best = float.MaxValue;
        foreach (GenericMachineInstanceRef machine in found)
        {
            // E.g. an origin at (2,0,1) seen from cell (0,0,0) gives 4 + 0 + 1 = 5.
            float distance = ((Vector3)(machine.GetGridInfo().originGridCoord - cell)).sqrMagnitude;
            if (distance < best)
            {
                best = distance;
                closest = machine;
            }
        }
        return closest;
    }

    /// <summary>
    /// Checks the nearby machine's two ports, skips occupied ones and returns the best scorer.
    /// Returns null when there is no valid nearby machine or both ports are taken.
    /// </summary>
    public AxlePortConnection GetNearestAxlePosition(ref GridInfo gridInfo, Vector3 targetPosition, bool closestPort)
    {
        GenericMachineInstanceRef machine = BuildController.nearbyMachine;
        if (!machine.isValid)
            return null;
        AxlePortConnection nearest = null;
        float best = float.MaxValue;
        for (int i = 0; i < 2; i++)
        {
            AxlePortConnection connection = AxlePortConnection.ForMachine(machine, i);
            if (connection.inputOccupied)
                continue;
            Vector3 offset = connection.worldPosition - targetPosition;
            // With closestPort, the score is the full squared distance. Otherwise only the offset
            // along the port's direction counts. E.g. offset (3,0,4) with a direction along z
            // scores 16 instead of 25.
            float score = closestPort ? offset.sqrMagnitude : Vector3.Project(offset, connection.localDirection).sqrMagnitude;
            if (score < best)
            {
                best = score;
                nearest = connection;
            }
        }
        return nearest;
    }

    /// <summary>
    /// Puts placementPosition at the port's world position pushed out by length along its
    /// direction; e.g. port (5,0,0), direction (1,0,0), length 2 gives (7,0,0). Without a valid
    /// nearby machine, the position is left unchanged.
    /// </summary>
    public void GetAxlePositionToAlignWithPortIndex(ref Vector3 placementPosition, GridInfo gridInfo, int length, int portIndex)
    {
        if (!BuildController.nearbyMachine.isValid)
            return;
        AxlePortConnection connection = AxlePortConnection.ForMachine(BuildController.nearbyMachine, portIndex);
        placementPosition = connection.worldPosition + (Vector3)(connection.localDirection * length);
    }

    public bool CanAllowExtensionInCurrentConnection(int length)
    {
        // Only power generators allow an extension, up to their maxAxleExtensionAmount; any other
        // definition allows length 0 only.
        return _myDef is PowerGeneratorDefinition generator ? length <= generator.maxAxleExtensionAmount : length == 0;
    }

    public GridInfo GetTransientGridInfoOrFallback(GenericMachineInstanceRef machine)
    {
        // Falls back to this builder's snapped placement when the machine ref is invalid.
        return machine.isValid ? machine.GetGridInfo() : originalSnappedGridInfo;
    }
}
