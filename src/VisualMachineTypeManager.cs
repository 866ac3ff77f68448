/*
 * Answers cable queries from a machine reference. Both methods first require a valid reference of
 * type HighVoltageCable and then read that cable instance. A cable counts as an end splitter when
 * its end connection is a splitter. Its end position is the sum of the grid origin, the end offset
 * and the definition's local visual offset; any other reference gives Vector3.zero.
 */
using UnityEngine;

public class VisualMachineTypeManager
{
    public Transform rendererTransform;

    public bool GetIfIsEndSplitter(GenericMachineInstanceRef splitterRef)
    {
        return splitterRef.isValid && splitterRef.machineType == MachineTypeEnum.HighVoltageCable && splitterRef.Get<HighVoltageCableInstance>().endConnectionState.isSplitter;
    }

    public Vector3 GetEndPosFromCable(GenericMachineInstanceRef cableRef)
    {
        if (!cableRef.isValid || cableRef.machineType != MachineTypeEnum.HighVoltageCable)
            return Vector3.zero;
        ref HighVoltageCableInstance cable = ref cableRef.Get<HighVoltageCableInstance>();
        return cable.gridInfo.originGridCoord + cable.gridInfo.endPos + cable.myDef.staticVisuals.localPosOffset;
    }
}
