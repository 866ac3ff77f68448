/*
 * Serializable grid size that defaults to one by one.
 */
using System;
using UnityEngine;

[Serializable]
public class MachineGridLayout
{
    public Vector2Int size = new Vector2Int(1, 1);
}
