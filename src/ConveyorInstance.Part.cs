/*
 * Conveyor belt logic on a single instance. The instance finds its list slot by machine id and
 * finds neighbouring conveyors through the machine manager's grid lookup. From those neighbours it
 * derives its shape, length, bezier curve and hub connections. RefreshShape and RefreshHub store
 * neighbour structs in hubConns, and RunBezier samples the curve that SetBezier built. Resources
 * occupy curResPositions up to curResCount.
 */
using System;
using UnityEngine;

public partial struct ConveyorInstance : IEquatable<ConveyorInstance>
{
    public int numInventories => 0;

    public bool isVerticalBelt => beltShape == BeltShape.Vertical;

    public bool isHub => _myDef != null && _myDef.myBeltNumberType == ConveyorDefinition.BeltNumber.Hub;

    /// <summary>
    /// Linear search by machine id on every access; returns -1 when there is no definition or list,
    /// or when the id is not active.
    /// </summary>
    public int index => _myDef == null || _myDef.machineList == null ? -1 : ((ConveyorMachineList)_myDef.machineList).IndexOfMachine(commonInfo.myMachineId);

    /// <summary>
    /// Rotates world forward by the belt's rotation; for example, a 90 degree yaw points it along
    /// +x.
    /// </summary>
    public Vector3Int forwardVoxel => (gridInfo.rotation * Vector3.forward).RoundToVoxel();

    public partial class BeltData
    {
        public BeltData forReference => this;

        /// <summary>
        /// Fails when connecting is disallowed, when the other data is null, or when it is this
        /// same object.
        /// </summary>
        public bool TryConnect(BeltData otherData, bool canConnect)
        {
            return canConnect && otherData != null && otherData != this;
        }
    }

    public void SetGameObjReference(GameObject obj)
    {
        commonInfo.myGameObject = obj;
    }

    /// <summary>
    /// Whole-struct copy, so arrays and class references such as hubConns end up shared with the
    /// source.
    /// </summary>
    public void CopyFrom(in ConveyorInstance src)
    {
        this = src;
    }

    /// <summary>
    /// Null here means the machine id was not found among the active entries.
    /// </summary>
    public bool IsNull()
    {
        return index < 0;
    }

    /// <summary>
    /// Re-reads the live entry from the list by id, so an outdated copy gets current data.
    /// </summary>
    public ConveyorInstance Deref()
    {
        int at = index;
        return at < 0 ? default : _myDef.machineList.myArray[at];
    }

    public MachineInstanceRef<T> ToMachineRef<T, V>() where T : struct, IMachineInstance<T, V> where V : MachineDefinition<T, V>
    {
        return new MachineInstanceRef<T>((ITypedMachineList<T>)(object)_myDef.machineList, index, commonInfo.myMachineId);
    }

    public Vector3Int GetInputPosition()
    {
        // The input cell is one voxel behind the origin along the belt's forward direction.
        return gridInfo.originGridCoord - forwardVoxel;
    }

    /// <summary>
    /// Free length behind the last resource. For example, length 1 and last position 0.3 give 1.3
    /// minus the minimum separation. An empty belt reports MaxValue, and a null belt reports 1.
    /// </summary>
    public float GetSpacingBefore()
    {
        if (IsNull())
            return 1f;
        if (curResCount == 0)
            return float.MaxValue;
        return myLength + curResPositions[curResCount - 1].pos - ConveyorMachineList.MIN_RESOURCE_SEPARATION;
    }

    /// <summary>
    /// The last resource's position minus the minimum separation, clamped at 0; an empty belt gives
    /// 0.
    /// </summary>
    public float GetSpacingAfter()
    {
        return curResCount == 0 ? 0f : Mathf.Max(0f, curResPositions[curResCount - 1].pos - ConveyorMachineList.MIN_RESOURCE_SEPARATION);
    }

    public bool TryAddResAtStart(ResTransportData res)
    {
        // Fails when the array is missing or every slot is used; otherwise the item is written at
        // index curResCount.
        if (curResPositions == null || curResCount >= curResPositions.Length)
            return false;
        curResPositions[curResCount++] = res;
        return true;
    }

    public void RemoveResAt(int resIndex)
    {
        if (resIndex < 0 || resIndex >= curResCount)
            return;
        // Shifts later items down one place to keep their order, then clears the freed tail slot.
        for (int i = resIndex; i < curResCount - 1; i++)
            curResPositions[i] = curResPositions[i + 1];
        curResCount--;
        curResPositions[curResCount] = default;
    }

    /// <summary>
    /// Returns the first Input connection at or after start whose conveyor still resolves, with no
    /// wrap-around; returns -1 if there is none.
    /// </summary>
    public int GetValidHubInputIndex(int start)
    {
        for (int i = Math.Max(start, 0); i < hubConns.Length; i++)
        {
            if (hubConns[i].state == HubConnType.Input && !hubConns[i].conv.IsNull())
                return i;
        }
        return -1;
    }

    /// <summary>
    /// Round-robin scan that checks each slot once, starting at start and wrapping. For example,
    /// start 3 of 4 checks 3, 0, 1, 2. Returns the first Output found, or -1, including when there
    /// are no slots.
    /// </summary>
    public int GetValidHubOutputIndex(int start)
    {
        for (int i = 0; i < hubConns.Length; i++)
        {
            int at = (Math.Max(start, 0) + i) % hubConns.Length;
            if (hubConns[at].state == HubConnType.Output)
                return at;
        }
        return -1;
    }

    /// <summary>
    /// inputRef is set when the other belt's forward cell, or the cell above or below it, is myPos.
    /// outputRef is set when its back cell is myPos. Both stay null when this belt is null or no
    /// conveyor is found at otherPos.
    /// </summary>
    public void FindConnectionBeltsUsingDirectLookup(in Vector3Int myPos, in Vector3Int otherPos, out ConveyorConnection inputRef, out ConveyorConnection outputRef)
    {
        inputRef = null;
        outputRef = null;
        if (IsNull() || !TryGetConveyorAt(otherPos, out ConveyorInstance other))
            return;
        Vector3Int otherForward = other.forwardVoxel;
        if (other.gridInfo.originGridCoord + otherForward == myPos || other.gridInfo.originGridCoord + otherForward + Vector3Int.up == myPos || other.gridInfo.originGridCoord + otherForward - Vector3Int.up == myPos)
            inputRef = new ConveyorConnection { voxel = otherPos, conv = other, state = HubConnType.Input };
        if (other.gridInfo.originGridCoord - otherForward == myPos)
            outputRef = new ConveyorConnection { voxel = otherPos, conv = other, state = HubConnType.Output };
    }

    public MachineInstanceRef<ConveyorInstance> TryGetBeltThatWouldFeedIntoThisBelt()
    {
        ConveyorConnection feeder = FindFeeder();
        return feeder == null ? default : feeder.conv.ToMachineRef<ConveyorInstance, ConveyorDefinition>();
    }

    public void RefreshShape(bool force = false)
    {
        // Needs a definition and at least one connection slot, because slot 0 holds the output
        // neighbour.
        if (_myDef == null || hubConns == null || hubConns.Length == 0)
            return;
        // Hubs take the Hub shape with no belts; their connections are handled by RefreshHub.
        if (isHub)
        {
            numBelts = 0;
            beltShape = BeltShape.Hub;
            return;
        }
        numBelts = 1;
        nextGiveIndex = curResCount;
        Vector3Int output = gridInfo.originGridCoord + forwardVoxel;
        outputPosition = output;
        hubConns[0].voxel = output;
        // The conveyor ahead is stored only if it does not point straight back into this cell, so
        // two belts facing each other are not linked.
        hubConns[0].conv = TryGetConveyorAt(output, out ConveyorInstance next) && next.gridInfo.originGridCoord + next.forwardVoxel != gridInfo.originGridCoord ? next : default;
        ConveyorConnection feeder = FindFeeder();
        // With no feeder the belt is straight; otherwise the shape comes from comparing the
        // feeder's cell with the input cell.
        BeltShape shape = feeder == null ? BeltShape.Straight : GetShapeForConnection(feeder.voxel, GetInputPosition());
        // Also true when force is set, even if the shape did not change.
        changedShape = shape != beltShape || force;
        beltShape = shape;
        isRamp = shape == BeltShape.Up || shape == BeltShape.Down;
        // Up and Down shapes use the ramp length, Straight uses 1, and every other shape uses the
        // curved length.
        myLength = isRamp ? BELT_RAMP_LENGTH : shape == BeltShape.Straight ? 1f : BELT_CURVED_LENGTH;
        // The curve depends on beltShape, so it is rebuilt only after the shape is set.
        SetBezier();
    }

    public void RefreshHub()
    {
        if (!isHub)
            return;
        for (int i = 0; i < hubConns.Length; i++)
        {
            // Connection i uses direction index i plus the yaw in quarter turns; for example, a
            // yaw of 180 adds 2.
            Vector3Int voxel = gridInfo.originGridCoord + BuildDirection.North.GetWorldDirFromIndex(i + Mathf.RoundToInt(gridInfo.yawRotation / 90f));
            // ConveyorConnection is a class, so the edits below change the stored slot directly.
            ConveyorConnection connection = hubConns[i];
            connection.voxel = voxel;
            connection.index = i;
            bool found = TryGetConveyorAt(voxel, out ConveyorInstance other);
            connection.conv = found ? other : default;
            // With requireHubToInput set, slot 0 is forced to Input even when it has no neighbour.
            if (i == 0 && _myDef.requireHubToInput)
                connection.state = HubConnType.Input;
            else if (!found)
                connection.state = HubConnType.None;
            else
                connection.state = other.gridInfo.originGridCoord + other.forwardVoxel == gridInfo.originGridCoord ? HubConnType.Input : HubConnType.Output;
            // hubStates may be shorter than hubConns, in which case the extra states are not
            // mirrored.
            if (i < hubStates.Length)
                hubStates[i] = connection.state;
        }
    }

    public void RunBezier(float t, out Vector3 position, out Quaternion rotation)
    {
        t = Mathf.Clamp01(t);
        float u = 1f - t;
        // Cubic Bernstein form; for example, t=0.5 weights the four points 1/8, 3/8, 3/8 and 1/8.
        position = u * u * u * bezStart + 3f * u * u * t * bezStartHandle + 3f * u * t * t * bezEndHandle + t * t * t * bezEnd;
        // The curve's derivative gives the direction of travel.
        Vector3 tangent = 3f * u * u * (bezStartHandle - bezStart) + 6f * u * t * (bezEndHandle - bezStartHandle) + 3f * t * t * (bezEnd - bezEndHandle);
        // A zero tangent falls back to identity, because LookRotation needs a nonzero direction.
        rotation = tangent.sqrMagnitude > 0f ? Quaternion.LookRotation(tangent) : Quaternion.identity;
    }

    void SetBezier()
    {
        // The end is raised by 1 for Up and lowered by 1 for Down.
        float end = beltShape == BeltShape.Up ? 1f : beltShape == BeltShape.Down ? -1f : 0f;
        // Every curve ends at the centre of the front edge, z 0.5 in local space.
        bezEnd = new Vector3(0f, BASE_HEIGHT_OFFSET + end, 0.5f);
        bezEndHandle = bezEnd - new Vector3(0f, 0f, CURVE_HANDLE_OFFSET);
        switch (beltShape)
        {
            // Turns start on a side edge, with the start handle pointing inward toward the centre.
            case BeltShape.Clockwise:
                bezStart = new Vector3(-0.5f, BASE_HEIGHT_OFFSET, 0f);
                bezStartHandle = bezStart + new Vector3(CURVE_HANDLE_OFFSET, 0f, 0f);
                break;
            case BeltShape.Counterclockwise:
                bezStart = new Vector3(0.5f, BASE_HEIGHT_OFFSET, 0f);
                bezStartHandle = bezStart - new Vector3(CURVE_HANDLE_OFFSET, 0f, 0f);
                break;
            default:
                // Straight belts and ramps start at the back edge; ramps tilt the start handle up
                // or down by the end offset.
                bezStart = new Vector3(0f, BASE_HEIGHT_OFFSET, -0.5f);
                bezStartHandle = bezStart + new Vector3(0f, end * DIAGONAL_HANDLE_OFFSET, CURVE_HANDLE_OFFSET);
                break;
        }
    }

    ConveyorConnection FindFeeder()
    {
        Vector3Int origin = gridInfo.originGridCoord;
        Vector3Int back = origin - forwardVoxel;
        Vector3Int right = (gridInfo.rotation * Vector3.right).RoundToVoxel();
        // The candidate order sets priority: the back cell at the same level, then below it, then
        // above it, then the two side cells.
        Vector3Int[] candidates = { back, back - Vector3Int.up, back + Vector3Int.up, origin - right, origin + right };
        foreach (Vector3Int candidate in candidates)
        {
            // The first neighbour that points into this belt wins; the output result is ignored.
            FindConnectionBeltsUsingDirectLookup(origin, candidate, out ConveyorConnection inputRef, out _);
            if (inputRef != null)
                return inputRef;
        }
        return null;
    }

    bool TryGetConveyorAt(Vector3Int cell, out ConveyorInstance conveyor)
    {
        conveyor = default;
        MachineManager manager = MachineManager.Instance;
        // Requires a live manager, a machine at the cell, and that machine being a conveyor.
        if (manager == null || !manager.TryGetMachineAt(cell, out GenericMachineInstanceRef machine) || machine.machineType != MachineTypeEnum.Conveyor)
            return false;
        conveyor = machine.Get<ConveyorInstance>();
        return true;
    }

    /// <summary>
    /// Identity is the definition plus the machine id; position and resources are ignored.
    /// </summary>
    public bool Equals(ConveyorInstance other)
    {
        return _myDef == other._myDef && commonInfo.myMachineId == other.commonInfo.myMachineId;
    }

    public override bool Equals(object obj)
    {
        return obj is ConveyorInstance other && Equals(other);
    }

    public override int GetHashCode()
    {
        return HashCode.Combine(_myDef, commonInfo.myMachineId);
    }

    public static bool operator ==(ConveyorInstance a, ConveyorInstance b)
    {
        return a.Equals(b);
    }

    public static bool operator !=(ConveyorInstance a, ConveyorInstance b)
    {
        return !a.Equals(b);
    }
}
