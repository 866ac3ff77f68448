/*
 * Conveyor machine type. It reports the Conveyor type, creates a ConveyorMachineList for its
 * instances, and seeds each new instance with the definition's belt speed, a unit length and a
 * resource slot array sized by maxResource.
 */
using Unity.Mathematics;
using UnityEngine;

public class ConveyorDefinition : MachineDefinition<ConveyorInstance, ConveyorDefinition>
{
    public enum BeltNumber
    {
        FlatAndRamp,
        Hub,
        FlatAndRampAndHub,
        Vertical,
        VerticalMiddle
    }

    public const float VERTICAL_BELT_HALF_TIME = 180f;
    public const float BELT_CYLINDER_MULTIPLIER = 1f;

    public BeltNumber myBeltNumberType;
    public bool supportsUpAndDown;
    public bool requireHubToInput;
    public int numOutput = 1;
    public int numStates = 1;
    public int maxResource = 4;
    public float beltSpeed = 1f;
    public float minVelocityPercentAtEntry = 0.5f;
    public float myScrollSpeed = 1f;
    public float myRotationSpeed = 90f;
    public ConveyorGpuiData gpuiData = new ConveyorGpuiData();

    public ConveyorDefinition forReference => this;

    public override MachineTypeEnum GetInstanceType()
    {
        return MachineTypeEnum.Conveyor;
    }

    public override MachineInstanceList<ConveyorInstance, ConveyorDefinition> GenerateMachineList()
    {
        return new ConveyorMachineList();
    }

    public override void InitInstance(ref ConveyorInstance newInstance)
    {
        base.InitInstance(ref newInstance);
        newInstance.beltSpeed = beltSpeed;
        newInstance.myLength = 1f;
        // Capacity is fixed at this point: TryAddResAtStart refuses items once maxResource of
        // them, 4 by default, are on the belt.
        newInstance.curResPositions = new ResTransportData[maxResource];
    }

    public static float4 MakeChildRelativeToParentRotation(float4 parent, float4 child)
    {
        // Composes rotations stored as xyzw float4 values; as with Quaternion multiplication, the
        // child rotation applies first and the parent after it.
        Quaternion q = new Quaternion(parent.x, parent.y, parent.z, parent.w) * new Quaternion(child.x, child.y, child.z, child.w);
        return new float4(q.x, q.y, q.z, q.w);
    }
}
