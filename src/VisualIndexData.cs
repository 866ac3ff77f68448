/*
 * Holds cached world matrices and a list of visual instance data; the count query returns the
 * length of that list.
 */
using System.Collections.Generic;
using UnityEngine;

public class VisualIndexData
{
    public Matrix4x4[] cachedWorldMatrices;
    public readonly List<VisualInstanceData> visualInstanceDataList = new List<VisualInstanceData>();

    public int GetNumVisualInstances(GPUI_Manager gpuiMan)
    {
        return visualInstanceDataList.Count;
    }
}
