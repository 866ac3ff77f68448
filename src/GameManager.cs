/*
 * Singleton with shared gameplay state: a machine-ref cache set, a per-frame flag, an aimed-cell
 * hit position and a water-wheel placement option, plus a static map display and axle port.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameManager
{
    public static GameManager Instance = new GameManager();
    public static MapDisplay targetMapDisplay = new MapDisplay();
    public static AxlePort outPort;

    /// <summary>
    /// A HashSet, so adding a handle that is already present has no effect; equality comes from
    /// GenericMachineInstanceRef.Equals.
    /// </summary>
    public readonly HashSet<GenericMachineInstanceRef> tempMachineInstanceCache = new HashSet<GenericMachineInstanceRef>();
    public bool performedThisFrame;
    public Vector3 TempHitPositionInAimedCell;
    public bool cfg_WaterWheelsOnlyPlaceOnWater = true;
}
