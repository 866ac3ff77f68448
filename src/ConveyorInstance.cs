/*
 * Holds the state of one conveyor piece: its grid placement, power, belt shape and length, the
 * resources it carries, its hub connection slots and its Bezier points. It is stored as a
 * serializable struct inside ConveyorMachineList. The nested BeltData class keeps mutual start and
 * end links between belt pieces. Its Connect methods first detach the other piece's old link and
 * then set both sides. Its Disconnect methods clear this side before telling the partner.
 * GetShapeForConnection chooses a BeltShape from the height difference and the angle between a
 * connection and the piece's facing. The ref accessors hand out references into a given instance
 * so list code can change it in place.
 */
using System;
using System.Runtime.CompilerServices;
using Mirror;
using NaughtyAttributes;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public partial struct ConveyorInstance : IMachineInstance<ConveyorInstance, ConveyorDefinition>
{
    /// <summary>
    /// Divisor for the scroll phase of non-ramp hub-type belts in ConveyorMachineList, so the
    /// RunBezier phase wraps once per this much travel.
    /// </summary>
    public const float BELT_CURVED_LENGTH = 0.766942f;
    /// <summary>
    /// Used as the denominator of myLength in the FlatAndRamp scroll matrix; a belt whose myLength
    /// equals this value gets a vertical offset of 0.5.
    /// </summary>
    public const float BELT_RAMP_LENGTH = 1.434535f;

    /// <summary>
    /// For vertical belts the list code turns the numeric value into a yaw of 90 degrees per step
    /// and adds it (plus 6 when inputBottom) to pick a local matrix, so member order matters.
    /// </summary>
    public enum BeltShape
    {
        Straight,
        Clockwise,
        Counterclockwise,
        Up,
        Down,
        Hub,
        Vertical,

        NumTypes
    }

    /// <summary>
    /// State of one hub connection slot; Add marks slot 0 Input when the list's definition requires
    /// a hub input, and hub ticks set slots to Output or None.
    /// </summary>
    public enum HubConnType
    {
        None,
        Input,
        Output
    }

    //structs
    public GridInfo gridInfo;
    public PowerInfo powerInfo;


    public CommonMachineInfo commonInfo;

    /// <summary>
    /// Raw stored definition; reads go through myDef, which passes it through
    /// MachineInstance.DerefDef, and the setter stores value.forReference.
    /// </summary>
    public ConveyorDefinition _myDef;

    public ConveyorDefinition myDef
    {
        [MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get => MachineInstance.DerefDef<ConveyorDefinition>(_myDef);
        [MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        set => _myDef = value.forReference;
    }

    /// <summary>
    /// Distance per second along the belt; movement multiplies it by the fixed time step and
    /// scrolling by the fixed time.
    /// </summary>
    public float beltSpeed;

    public BeltShape beltShape;



    /// <summary>
    /// Path length in the same units as resource positions; a front resource at or past it is
    /// handed to the next belt, and zero skips the hub scroll matrices.
    /// </summary>
    public float myLength;

    public Vector3Int outputPosition;

    /// <summary>
    /// Number of live entries at the start of curResPositions; index 0 is the front resource, the
    /// one checked against myLength for hand-off.
    /// </summary>
    public int curResCount;
    public ResTransportData[] curResPositions;

    public bool isRamp;
    public bool changedShape;


    //only used with belt.
    public int beltIndex;

    //This is used on belts to know where the aligned with height ones start.
    //  For example: flat and ramp belts will be combined into one, giving a number of belts. in that case, their index.
    public int beltIndexWithHeights;

    public int numBelts;

    public bool buildBackwards;


    /// <summary>
    /// Connection slots, sized to the definition's numOutput when added to the list; slot 0 is
    /// treated as the next belt during movement.
    /// </summary>
    public ConveyorConnection[] hubConns;

    /// <summary>
    /// Sized to the definition's numStates, which need not match the length of hubConns.
    /// </summary>
    public HubConnType[] hubStates;
    /// <summary>
    /// Round-robin cursors: TickHubInput moves nextTakeIndex past the input it served, and
    /// nextGiveIndex picks the resource or output to hand over next.
    /// </summary>
    public int nextTakeIndex;

    public int nextGiveIndex;

    //only used with vertical belt.
    public bool inputBottom;
    public int verticalHeight;

    //only used with hubs

    public int topYawRot;

    //Used for BLUE/RED connections when finding their neighbors
    public ConveyorConnection mainOutputRef;
    public ConveyorConnection mainInputRef;

    public bool canUseOutputRef;
    public bool canUseInputRef;

    public const float BASE_HEIGHT_OFFSET = 0.26f;

    public const float CURVE_HANDLE_OFFSET = 0.22f;
    public const float DIAGONAL_HANDLE_OFFSET = 0.125f;
    public Vector3 bezStart;
    public Vector3 bezStartHandle;
    public Vector3 bezEnd;
    public Vector3 bezEndHandle;

    public const double Ft2 = 3.0;
    public const double Ft3 = -3.0;

    public const double Fu1 = 3.0;
    public const double Fu2 = -6.0;
    public const double Fu3 = 3.0;

    public const double Fv1 = -3.0;
    public const double Fv2 = 3.0;

    public static Vector3 up = Vector3.up;

    /// <summary>
    /// Built through GenerateFunctionContainerForMachineInstance on every read rather than stored
    /// in the struct.
    /// </summary>
    public FunctionContainerForMachineInstance<ConveyorInstance> funcStruct
    {
        [MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get =>
            FunctionContainerForMachineInstance<ConveyorInstance>.GenerateFunctionContainerForMachineInstance();
    }

    //Start of non-data fields

    [System.Serializable]
    public partial class BeltData
    {
        /// <summary>
        /// canConnectStart and canConnectEnd are passed to TryConnect, so ConnectStart or
        /// ConnectEnd fails when the matching flag is off.
        /// </summary>
        public bool canConnectStart;
        public bool canConnectEnd;

        public GameObject beltVisuals;
        public GameObject lightsObj;


        [Header("Spline definition")] public bool useBezier;

        public Transform cp1Handle;
        public Transform cp1;
        public Transform cp2;
        public Transform cp2Handle;

        public float length;

        /// <summary>
        /// Runtime-only link flags kept in step with the stored partner references by the Set,
        /// Connect and Disconnect methods.
        /// </summary>
        [NonSerialized] public bool hasStartConnection;
        [NonSerialized] public bool hasEndConnection;


        /// <summary>
        /// Raw partner references; readers use the accessors below, which pass them through
        /// MachineInstance.DerefDef.
        /// </summary>
        [NonSerialized] public ConveyorInstance.BeltData _startConnectionOtherData;

        [NonSerialized] public ConveyorInstance.BeltData _endConnectionOtherData;

        public ConveyorInstance.BeltData startConnectionOtherData
        {
            [MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get => MachineInstance.DerefDef(_startConnectionOtherData);
        }

        public ConveyorInstance.BeltData endConnectionOtherData
        {
            [MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get => MachineInstance.DerefDef(_endConnectionOtherData);
        }

        /// <summary>
        /// Sets only this side of a link; the Connect methods call it on both pieces to make the
        /// link mutual.
        /// </summary>
        [MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void SetStartConnection(ConveyorInstance.BeltData newConnection)
        {
            _startConnectionOtherData = newConnection.forReference;
            hasStartConnection = newConnection != null;
        }

        [MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void SetEndConnection(ConveyorInstance.BeltData newConnection)
        {
            _endConnectionOtherData = newConnection.forReference;
            hasEndConnection = newConnection != null;
        }

        [MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void DisconnectStart()
        {
            // Does nothing when there is no start link, which ends the chain of calls once both
            // sides are cleared.
            if (hasStartConnection)
            {
                var data = startConnectionOtherData;
                // This side is cleared before the partner is told, and the partner is only told
                // on the end that still holds this belt, so the two never call each other back.
                hasStartConnection = false;
                _startConnectionOtherData = null;
                // The partner may hold this piece on either end, so both ends are checked and only
                // the matching one is cleared.
                if (data._endConnectionOtherData == this)
                    data.DisconnectEnd();
                else if (data._startConnectionOtherData == this)
                    data.DisconnectStart();
            }
        }

        [MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void DisconnectEnd()
        {
            // Mirror of DisconnectStart for the end link.
            if (hasEndConnection)
            {
                var data = endConnectionOtherData;
                hasEndConnection = false;
                _endConnectionOtherData = null;
                if (data._startConnectionOtherData == this)
                    data.DisconnectStart();
                else if (data._endConnectionOtherData == this)
                    data.DisconnectEnd();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ConnectStart(ConveyorInstance.BeltData otherData)
        {
            // Returns false and leaves all links as they were when TryConnect refuses, with
            // canConnectStart as the gate.
            if (!TryConnect(otherData, canConnectStart))
                return false;

            // If otherData already pointed its end here, it is detached and then re-pointed before
            // its start is set as well; this side links only after that, so the detach cannot undo it.
            if (otherData._endConnectionOtherData == this)
            {
                otherData.DisconnectEnd();
                otherData._endConnectionOtherData =
                    this;
            }
            else
                otherData.DisconnectStart();

            // Start links pair start to start: both pieces record each other in their start
            // fields.
            SetStartConnection(otherData);
            otherData.SetStartConnection(this);
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ConnectEnd(ConveyorInstance.BeltData otherData)
        {
            // Mirror of ConnectStart, pairing end to end and gated by canConnectEnd.
            if (!TryConnect(otherData, canConnectEnd))
                return false;

            if (otherData._startConnectionOtherData == this)
            {
                otherData.DisconnectStart();
                otherData._startConnectionOtherData = this;
            }
            else
                otherData.DisconnectEnd();

            SetEndConnection(otherData);
            otherData.SetEndConnection(this);
            return true;
        }
    }

    /// <summary>
    /// Returns Up or Down only when the definition supports it and the connection sits at another
    /// height; Hub and Vertical are never returned.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public BeltShape GetShapeForConnection(in Vector3Int connectionPos, in Vector3Int myInputPos)
    {
        var trueDef = myDef;
        if (trueDef.supportsUpAndDown &&
            gridInfo.originGridCoord.y != connectionPos.y)
            return connectionPos.y > gridInfo.originGridCoord.y ? BeltShape.Up : BeltShape.Down;

        // diffVec is the full offset from the input cell to the connection; each projection below
        // moves one point onto the other point's horizontal plane.
        Vector3 diffVec = connectionPos - myInputPos;

        var connectionPlane = new Plane(Vector3.up, connectionPos.ToGeneralVector3());
        var myInputPlane = new Plane(Vector3.up, myInputPos.ToGeneralVector3());
        var connectionProjectedPoint = connectionPlane.ClosestPointOnPlane(myInputPos.ToGeneralVector3());
        var myInputProjectedPoint = myInputPlane.ClosestPointOnPlane(connectionPos.ToGeneralVector3());

        Vector3 diffVecA = connectionProjectedPoint.ToVoxel() - myInputPos;
        Vector3 diffVecB = myInputProjectedPoint.ToVoxel() - connectionPos;

        // Both tests rotate a projection offset -90 degrees about up and measure it against
        // diffVec; Counterclockwise needs A at least 90 and B above 90, otherwise Clockwise.
        var leftShapeA = Vector3.Angle(Quaternion.AngleAxis(-90f, Vector3.up) * diffVecA, diffVec);
        var leftShapeB = Vector3.Angle(Quaternion.AngleAxis(-90f, Vector3.up) * diffVecB, diffVec);

        // A connection within 30 degrees of the piece's forward is Straight: input (0,0,0),
        // connection (0,0,1) and an unrotated piece give 0 degrees.
        if (Vector3.SignedAngle(diffVec.normalized, gridInfo.rotation * Vector3.forward, Vector3.up).Abs() <
            30f)
            return BeltShape.Straight;

        //it's likely this angle check is more geometrically correct but oveall more inaccurate since I use the floats.
        if (leftShapeA >= 90f && leftShapeB > 90f)
            return BeltShape.Counterclockwise;
        return BeltShape.Clockwise;
    }


    /// <summary>
    /// These return a reference into the passed instance rather than this copy, so callers holding
    /// a ref into the list array edit it in place.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref CommonMachineInfo GetCommonInfoRef(ref ConveyorInstance inst)
    {
        return ref inst.commonInfo;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref GridInfo GetGridInfoRef(ref ConveyorInstance inst)
    {
        return ref inst.gridInfo;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref PowerInfo GetPowerInfoRef(ref ConveyorInstance inst)
    {
        return ref inst.powerInfo;
    }

    /// <summary>
    /// Returns a copy; changes to it take effect only through SetMyGridInfo, which replaces the
    /// whole struct.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public GridInfo GetMyGridInfo()
    {
        return gridInfo;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetMyGridInfo(GridInfo newGridInfo)
    {
        gridInfo = newGridInfo;
    }
}
