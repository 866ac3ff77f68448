/*
 * Flat record of a conveyor's streamed state. Through the typed streamed-instance interface it
 * exposes the definition, the rig GameObject, and an instance reference rebuilt from stored
 * fields.
 */
using UnityEngine;

public class StreamedConveyorData : ITypedStreamedMachineInstance<ConveyorInstance, ConveyorDefinition>
{
    public ConveyorDefinition myDef;
    public int curInstIndex;
    public uint refVal;
    public GridInfo gridInfo;
    public PowerInfo powerInfo;
    public CommonMachineInfo commonInfo;
    public float beltSpeed;
    public ConveyorInstance.BeltShape beltShape;
    public bool isRamp;
    public float myLength;
    public Vector3Int outputPosition;
    public int curResCount;
    public ResTransportData[] curResPositions;
    public bool changedShape;
    public int beltIndexWithHeights;
    public int beltIndex;
    public int numBelts;
    public bool buildBackwards;
    public ConveyorConnection[] hubConns;
    public ConveyorInstance.HubConnType[] hubStates;
    public int nextTakeIndex;
    public int nextGiveIndex;
    public bool inputBottom;
    public int verticalHeight;
    public int topYawRot;
    public ConveyorConnection mainOutputRef;
    public ConveyorConnection mainInputRef;
    public Quaternion rot;
    public GridInfo beltTransform;
    public int index;

    public ConveyorDefinition definition => myDef;

    /// <summary>
    /// Reads through commonInfo, so it only gives a GameObject once commonInfo has one.
    /// </summary>
    public GameObject rigObject => commonInfo.myGameObject;

    /// <summary>
    /// A null definition gives GenericMachineInstanceRef.Null. Otherwise the reference is rebuilt
    /// from the definition's machine list, index and refVal, so those must be set before it is
    /// read.
    /// </summary>
    public GenericMachineInstanceRef instanceRef => myDef == null ? GenericMachineInstanceRef.Null : new GenericMachineInstanceRef(myDef.machineList, index, refVal);
}
