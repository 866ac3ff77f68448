/*
 * Definition for high-voltage cables. It reports the HighVoltageCable type, creates the
 * cable-specific machine list and sets up each new instance with two splitter connection objects,
 * a one-matrix buffer and a function container whose matrix callback is GetCableWorldMatrices.
 * That callback builds one transform that stretches from the offset origin along endPos.
 */
using System;
using UnityEngine;

public partial class HighVoltageCableDefinition : MachineDefinition<HighVoltageCableInstance, HighVoltageCableDefinition>
{
    [Serializable]
    public struct SplitterInfo
    {
        public GenericMachineInstanceRef startSplitterRef;
    }

    public class HvcSplitterConnection
    {
        public SplitterInfo startSplitterInfo;
        public bool hasInitializedIsEndCable;
        public bool isEndCableConnectedToSplitterEnd;
    }

    public HvcStaticVisuals staticVisuals = new HvcStaticVisuals();

    public override MachineTypeEnum GetInstanceType()
    {
        return MachineTypeEnum.HighVoltageCable;
    }

    public override MachineInstanceList<HighVoltageCableInstance, HighVoltageCableDefinition> GenerateMachineList()
    {
        return new HighVoltageCableMachineList();
    }

    public override void InitInstance(ref HighVoltageCableInstance newInstance)
    {
        base.InitInstance(ref newInstance);
        // Fresh objects are created per instance, so instances never share connection entries.
        newInstance.connectionSplitterList = new[] { new HvcSplitterConnection(), new HvcSplitterConnection() };
        newInstance.cableMatrices = new Matrix4x4[1];
        newInstance.cableFunctions = new HvcFunctionContainer { updateMatricesFunc = GetCableWorldMatrices };
    }

    public static Span<Matrix4x4> GetCableWorldMatrices(ref HighVoltageCableInstance inst)
    {
        Vector3 start = inst.gridInfo.originGridCoord + inst.myDef.staticVisuals.localPosOffset;
        Vector3 span = inst.gridInfo.endPos;
        // A zero span uses identity, because LookRotation needs a nonzero direction.
        Quaternion rotation = span.sqrMagnitude > 0f ? Quaternion.LookRotation(span) : Quaternion.identity;
        // The Z scale is the span length: endPos (0,0,4) looks along +Z with a Z scale of 4.
        inst.cableMatrices[0] = Matrix4x4.TRS(start, rotation, new Vector3(1f, 1f, span.magnitude));
        // Returns the instance's own buffer, so the next call overwrites the previous result.
        return inst.cableMatrices;
    }
}
