/*
 * Plain mutable state; lastProcMachItemIndex starts at -1 and each other field starts at its
 * default.
 */
using UnityEngine;

public class PlayerProceduralBuilderState
{
    public int lastProcMachItemIndex = -1;
    public bool machform_isActive;
    public Vector3Int procMachItemPos;
    public int procMachItemRot;
    public int procMachItemVarIndex;
    public int procMachItemBuildableUID;
    public string choice_selectedLuaProgramName;
}
