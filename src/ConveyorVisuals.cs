/*
 * Extends the generic machine visuals for conveyors with a list of BeltShapeVisuals entries.
 */
using System.Collections.Generic;
using Unity.Mathematics;
using UnityEngine;
using Quaternion = UnityEngine.Quaternion;
using Vector3 = UnityEngine.Vector3;

public class ConveyorVisuals : MachineVisuals<ConveyorInstance, ConveyorDefinition>
{
    public List<BeltShapeVisuals> visuals;
}
