/*
 * Plain data: grid position, rotation, active flag, buildable UID and variation index.
 */
using UnityEngine;

public class MachineReactivationAction
{
    public Vector3Int pos;
    public int rot;
    public bool isActive;
    public int buildableUID;
    public int varIndex;
}
