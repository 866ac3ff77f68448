/*
 * Callback holder for cable instances, with a streaming delegate and a matrix-update delegate.
 * Both take the instance by ref so they can write its fields.
 * HighVoltageCableDefinition.InitInstance assigns only updateMatricesFunc.
 */
using System;
using UnityEngine;

public class HvcFunctionContainer : FunctionContainerForMachineInstance<HighVoltageCableInstance>
{
    public delegate void StreamingFunction(ref HighVoltageCableInstance inst, ref StreamedMachineData<HighVoltageCableInstance, HighVoltageCableDefinition> visData, float dt, GPUI_Manager.MachineGpuiUpdateType updateMode, Span<Matrix4x4> localDynamicMatrices);
    public delegate Span<Matrix4x4> UpdateMatricesFunction(ref HighVoltageCableInstance inst);

    public StreamingFunction streamingFunc;
    public UpdateMatricesFunction updateMatricesFunc;
}
