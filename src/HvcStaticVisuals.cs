/*
 * Cable visual data with a local offset. GetLocalMatrices fills the span with translations: index
 * 0 sits at the offset, and each later entry sits at endPos plus the offset.
 */
using System;
using UnityEngine;

[Serializable]
public class HvcStaticVisuals
{
    public Vector3 localPosOffset;

    public void GetLocalMatrices(HighVoltageCableInstance inst, Span<Matrix4x4> localMatrices)
    {
        Vector3 start = localPosOffset;
        Vector3 end = inst.gridInfo.endPos + localPosOffset;
        for (int i = 0; i < localMatrices.Length; i++)
            localMatrices[i] = Matrix4x4.Translate(i == 0 ? start : end);
    }
}
