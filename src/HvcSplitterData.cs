/*
 * Serializable record of a splitter's lowest grid cell and its port connections.
 */
using System;
using UnityEngine;

[Serializable]
public struct HvcSplitterData {
    public Vector3Int minGridPos;
    public HVCPortConnection[] portConns;
}
