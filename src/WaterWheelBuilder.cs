/*
 * Places water wheels. While the player aims, OnUpdate refreshes the map cut around the previous
 * target and turns the preview model toward the nearest axle port. It also colours a debug line by
 * placement status. The special-coordinate pass and AlignPlacementToWater search the cells around
 * the aim for water, within the definition's maxAxleExtensionAmount. GetAxlePort gathers candidate
 * ports from nearby axles into reused collections and picks one by distance. AlignPosition then
 * sets the placement 1.5 units back from that port.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using Vector2 = UnityEngine.Vector2;
using Vector2Int = UnityEngine.Vector2Int;
using Vector3 = UnityEngine.Vector3;
using Vector3Int = UnityEngine.Vector3Int;

/// <summary>
/// Builder state is held on the instance between frames, so values such as lastAimTarget carry over
/// from one update to the next.
/// </summary>
public class WaterWheelBuilder : MachineInstanceDefaultBuilder
{
    /// <summary>
    /// Current placement target. OnUpdate compares it before and after the base update to tell
    /// whether the aim moved.
    /// </summary>
    public Vector3 lastAimTarget;
    public ProceduralBuilder.AutoOrientationDirection prevAutoOrientation;
    public bool prevHadAutoOrienation;
    
    /// <summary>
    /// Scratch collections reused by GetAxlePort to avoid new allocations on each call. Their
    /// contents only hold until the next call.
    /// </summary>
    public readonly HashSet<GenericMachineInstanceRef> _nearbyMachinesSet = new HashSet<GenericMachineInstanceRef>();
    public List<AxlePortConnection> _nearbyPortsList = new List<AxlePortConnection>();
    public Dictionary<Vector3Int, AxlePortConnection> _nearbyPortsLookup = new Dictionary<Vector3Int, AxlePortConnection>();
    
    public WaterWheelDefinition myDef
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => (WaterWheelDefinition) GetPlaceableDefRef<WaterWheelDefinition>();
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnUpdate()
    {
        // Remembered before base.OnUpdate so a change in the target can be detected afterwards.
        var lastTarget = lastAimTarget;
        base.OnUpdate();
        if (lastTarget != lastAimTarget)
        {
            // Refreshes the map cut in a box around the previous target, from (x-3, y-1, z-3) to
            // (x+3, y+1, z+3).
            GameManager.targetMapDisplay.UpdateMapCut(new MapBox3D(
                lastTarget - new Vector3(3, 1, 3),
                lastTarget + new Vector3(3, 1, 3)));
        }
        
        if (!materialPreview)
        {
            return;
        }
        
        var waterwheel = materialPreview.GetComponent<WaterWheelVisuals>();
        
        if (!waterwheel)
        {
            return;
        }
        
        var connections = waterwheel.axleConnectors;
        
        //preview only 1 port maximum for now
        if (connections != null)
        {
            var axleConnector = connections[0];
            var aimedPort = GetAxlePort(ref GridManager.Instance.gridInfoRef, lastAimTarget);
            // The colour shows the placement state: red when the preview is blocked, yellow when
            // no port aligns or the aimed port's input is occupied, and green otherwise.
            var colour = Color.red;
            
            if (previewIsClear)
            {
                //Find our best fit location
                if (!TryAlignAxlePort(ref lastAimTarget))
                {
                    colour = Color.yellow;
                }
                else
                {
                    colour = aimedPort.inputOccupied ? Color.yellow : Color.green;
                }
            }
            
            {
                //Turn the preview model so that its input port faces the port we are aiming at
                var inputDirection = axleConnector.inputDirection;
                var posDir = aimedPort.worldPosition - lastAimTarget;
                var wantedFacing = inputDirection.RelativeToGridOrientation(Orientation.Right);
                
                // A dot product above 0.5 means the port lies mostly along the input's grid-right
                // facing. In that case the output direction is used instead, so the model turns
                // its other end toward the port.
                if (Vector3.Dot(posDir, wantedFacing) > 0.5f) //Facing the wrong way, we flip it
                {
                    inputDirection = axleConnector.outputDirection;
                }
                
                var abovePos = lastAimTarget + Vector3.up;
                // Takes the offset from one unit above the target to the port and projects it onto
                // the chosen port axis. The rotation's Euler angles are then snapped to multiples
                // of 90°: for example, 134° becomes 90° and 136° becomes 180°.
                var aimDirection = (Vector3.Project(aimedPort.worldPosition - abovePos, inputDirection)).normalized;
                var rotation = Quaternion.LookRotation(aimDirection, Vector3.Cross(inputDirection, aimDirection)).eulerAngles;
                materialPreview.transform.rotation = Quaternion.Euler(
                    Mathf.Round(rotation.x / 90) * 90,
                    Mathf.Round(rotation.y / 90) * 90,
                    Mathf.Round(rotation.z / 90) * 90);
            }
            
            // These debug lines last 0.1 seconds and only show in the editor's Scene view.
            Debug.DrawRay(aimedPort.worldPosition, Vector3.up * 2, Color.blue, 0.1f);
            Debug.DrawLine(axleConnector.outputPortLocalLocation.ApplyMatrix4x4bits(materialPreview.transform.localToWorldMatrix),
                aimedPort.worldPosition, colour, 0.1f);
        }
    }
    
    public override bool useAutoOrientationCoords
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => true;
    }

    public override bool useSpecialCoords
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => true;
    }
    
    /// <summary>
    /// Runs only when the preview is clear, water-only placement is on, and the reach is not
    /// negative. Each cell around the aim is marked valid only if the build cost can be taken from
    /// the shared bank and the cell is water that is not being handled.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void UpdateAllSpecialCoords(BuilderUI builderUi, ref BuilderUI.CubeMarkerPool specialCubePool, Vector3Int gridObjPos, Vector3Int objDimensions, HashSet<Vector3Int> invalidCoords)
    {
        if (!previewIsClear)
        {
            return;
        }
        
        if (GameManager.Instance.cfg_WaterWheelsOnlyPlaceOnWater &&
            myDef.maxAxleExtensionAmount >= 0)
        {
            var posCheck = Vector3.zero;
            
            var rotation = HelperFunctions.ThreeAxisRotTo(myBuildingRotation).rot90;
            var width = -myDef.maxAxleExtensionAmount + 1;
            var viewMarker = gridMarkerView;
            
            // width advances every pass, and when it reaches max-1 it wraps to -max and length
            // steps up. With max 2 the cells visited as (width, length) are (-1,0), (0,0), (-2,1),
            // (-1,1), (0,1) and (-2,2), and then length 2 ends the loop.
            for (var length = 0; length < myDef.maxAxleExtensionAmount; width++)
            {
                if (width >= myDef.maxAxleExtensionAmount - 1)
                {
                    width = -myDef.maxAxleExtensionAmount;
                    length++;
                }
                
                //Calculate the target placement pos
                posCheck = lastAimTarget + GridMath.OnOff12DTransform(width, length, rotation);
                
                // continue still runs the width++ step, so a skipped cell does not stall the loop.
                if (invalidCoords.Contains(Vector3Int.RoundToInt(posCheck)))
                {
                    continue;
                }
                
                // Each successful TryTakeResources is followed by FlushTakeExact before the next
                // cell is checked.
                if (SharedResourceBank.Instance.TryTakeResources(resourceCostCache))
                {
                    if (MarkGridSpotIsWater(posCheck))
                    {
                        specialCubePool.RequestAndSpawnSpecialCube(posCheck, viewMarker.isValidSpecialCubeOption);
                    }
                    else
                    {
                        specialCubePool.RequestAndSpawnSpecialCube(posCheck, viewMarker.isInvalidSpecialCubeOption);
                    }
                    
                    SharedResourceBank.Instance.FlushTakeExact();
                }
                else
                {
                    specialCubePool.RequestAndSpawnSpecialCube(posCheck, viewMarker.isInvalidSpecialCubeOption);
                }
            }
        }
    }
    
    /// <summary>
    /// Moves the placement onto water when it is not already there and water-only placement is on.
    /// It first tries the nine lookAroundWaterBuffer offsets and keeps the first one on water. It
    /// then sweeps widths from -max to max-1 and lengths from 0 to max-1 around that result. If
    /// this sweep finds no water, the second pass of the do-while returns at once and leaves the
    /// placement where it was.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AlignPlacementToWater(ref Vector3 placement)
    {
        if (!MarkGridSpotIsWater(placement))
        {
            if (GameManager.Instance.cfg_WaterWheelsOnlyPlaceOnWater)
            {
                var posCheck = new Vector3();
                var hasProblem = false;
                var rotation = HelperFunctions.ThreeAxisRotTo(myBuildingRotation).rot90;
                
                do
                {
                    if (hasProblem)
                    {
                        return;
                    }
                    
                    hasProblem = true;
                    
                    for (var i = 0; i < 9; i++)
                    {
                        //See if we can snap to water
                        var snapPos = placement + GridMath.OnOff12DTransform(lookAroundWaterBuffer[i], rotation);
                        
                        if (MarkGridSpotIsWater(snapPos))
                        {
                            placement = snapPos;
                            break;
                        }
                    }
                    
                    for (var width = -myDef.maxAxleExtensionAmount; width < myDef.maxAxleExtensionAmount; width++)
                    {
                        for (var length = 0; length < myDef.maxAxleExtensionAmount; length++)
                        {
                            // Only a length past the reach ends the sweep.
                            if (length >= myDef.maxAxleExtensionAmount)
                            {
                                hasProblem = false;
                                break;
                            }
                            
                            posCheck = placement + GridMath.OnOff12DTransform(width, length, rotation);
                            
                            if (MarkGridSpotIsWater(posCheck))
                            {
                                //water hit, sift the look direction sideways to see if water is there, stop when there is none
                                while (true)
                                {
                                    // Looks one step sideways toward width 0 and three steps back.
                                    // If that cell is water, it moves three steps forward again,
                                    // for a net move of one cell sideways. A start at width -2
                                    // steps by +1.
                                    var result = posCheck + GridMath.OnOff12DTransform(width < 0 ? 1 : -1, -3, rotation);
                                    
                                    if (MarkGridSpotIsWater(result))
                                    {
                                        //Move into water to check for more
                                        posCheck = result + GridMath.OnOff12DTransform(0, 3, rotation);
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                                
                                placement = posCheck;
                                // Pushing width past its limit and then breaking ends both loops
                                // once water has been found.
                                width = myDef.maxAxleExtensionAmount + 1;
                                hasProblem = false;
                                break;
                            }
                        }
                    }
                } while (hasProblem);
            }
        }
    }
    
    /// <summary>
    /// True only for a grid square that is partly or fully water and not flagged beingHandled. It
    /// only reads the grid and marks nothing.
    /// </summary>
    bool MarkGridSpotIsWater(Vector3 rawPos)
    {
        EnvMapSquareData derp = GridManager.Instance.GetCommonGridCoord(rawPos);
        return derp is { isPartialOrFullWater: true } &&
               !derp.beingHandled;
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    //Find the nearest port to the current target
    public bool TryAlignAxlePort(ref Vector3 placementPosition)
    {
        return AlignPosition(ref placementPosition, ref GridManager.Instance.gridInfoRef,
            //We don't want to select ourself
            ref GenericMachineInstanceRef.Null);
    }
    
    /// <summary>
    /// Succeeds only when a machine is found within maxAxleExtensionAmount of gridInfo's origin and
    /// a port is found near lastAimTarget. It then sets placementPosition to the port position
    /// minus 1.5 times the preview's input-port direction, rotated by the building rotation.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool AlignPosition(ref Vector3 placementPosition, ref GridInfo gridInfo, ref GenericMachineInstanceRef targetMachine,
        bool closestPort = true)
    {
        if (MachineManager.Instance.TryGetMachineRefWithGridSearch(ref targetMachine,
            gridInfo.originGridCoord, myDef.maxAxleExtensionAmount,
            myDef.maxAxleExtensionAmount, myDef.maxAxleExtensionAmount,
            myDef.maxAxleExtensionAmount))
        {
            var aimedPort = GetAxlePort(ref MachineManager.Instance.DefinitionCast<AxleDefinition>().gridInfoRef, lastAimTarget);
            if (aimedPort.portArrayIndex < 0)
                return false;
            placementPosition = aimedPort.worldPosition - GridMath.ConvertBitsToV3IntDirection(materialPreview.GetComponent<WaterWheelVisuals>()
                .axleConnectors[0].inputPortArrayIndex).ApplyQuat(myBuildingRotation) * 1.5f;
            return aimedPort.portArrayIndex >= 0;
        }
        
        return false;
    }
    
    //starting point for search
    [MethodImpl(MethodImplOptions.NoInlining)]
    public AxlePortConnection GetAxlePort(ref GridInfo targetGridInfo, Vector3 targetPosition, bool closestPort = true)
    {
        // Collects one port per axle within reach of targetGridInfo's origin: the port that
        // TryGetIndexOfAxlePort matches to targetPosition. Ports are keyed by world position, so
        // when two share a spot the later one replaces the earlier. If nothing matches, it returns
        // NullPort.
        _nearbyPortsList.Clear();
        _nearbyPortsLookup.Clear();
        
        if (GridManager.Instance.TryGetMachineSetWithGridSearch<AxleInstance>(_nearbyMachinesSet,
            targetGridInfo.originGridCoord,
            myDef.maxAxleExtensionAmount,
            myDef.maxAxleExtensionAmount,
            myDef.maxAxleExtensionAmount,
            myDef.maxAxleExtensionAmount))
        {
            foreach (var nearbyInstance in _nearbyMachinesSet)
            {
                if (MachineManager.Instance.DefinitionCast<AxleDefinition>().TryGetIndexOfAxlePort(ref targetPosition, nearbyInstance, out var portArrayIndex))
                {
                    var portPos = MachineManager.Instance.DefinitionCast<AxleDefinition>().GetAxlePortLocationFromGridData(nearbyInstance, portArrayIndex);
                    
                    var newInfo = new AxlePortConnection
                    {
                        grid = nearbyInstance.GetGridInfo(),
                        portArrayIndex = portArrayIndex,
                        worldPosition = portPos,
                        heightDiff = Vector3.Dot(targetPosition - portPos, Vector3.up),
                    };
                    
                    _nearbyPortsList.Add(newInfo);
                    _nearbyPortsLookup[portPos] = newInfo;
                }
            }
            
            if (_nearbyPortsList.Count > 0)
            {
                //Match positions with direction
                return _nearbyPortsLookup.OrderBy(x =>
                        closestPort
                            ? Vector3.SqrMagnitude(x.Key - new Vector3(targetPosition.x, x.Key.y, targetPosition.z))
                            : Vector3.Project(x.Key - targetPosition, lastAimTarget).sqrMagnitude).FirstOrDefault()
                    .Value;
            }
        }
        
        return AxlePortConnection.NullPort;
    }
}
