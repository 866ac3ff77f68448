/*
 * Serializable per-machine data: id, inventories, scene object, on state and extra stack size.
 */
using System;
using UnityEngine;

[Serializable]
public partial struct CommonMachineInfo
{
    public uint myMachineId;
    public Inventory[] resourceInventories;
    public GameObject myGameObject;
    public bool isOn;
    public int additionalStackSize;
}
