/*
 * Player terrain tool. Each frame, Update starts use while the tool is equipped, the player
 * context is active and the Use button is held, and otherwise ends use; then it lets the current
 * mode refresh. The start and stop callbacks of the mode fire only when isUsing changes. Static
 * helpers remove voxel cells from GameData.voxelTypes inside an inclusive box and count the cells
 * that remain in one.
 */
using System;
using System.Collections.Generic;
using Rewired;
using UnityEngine;

public class TerrainManipulator : MonoBehaviour
{
    public enum Mode
    {
        Remove
    }

    [Serializable]
    public class Gear
    {
    }

    public struct DigResultInfo
    {
        public int removedVoxels;
        public List<string> FragmentIDs;

        /// <summary>
        /// True once at least one voxel has been removed.
        /// </summary>
        public bool HasFinalResult => removedVoxels > 0;
    }

    public TerrainManipulatorMode currentMode;
    public EquippableResourceInfo info;
    public bool isUsing;

    public static bool IsLocalTerrainMutable = true;
    public static int discoveredMineQuantity;

    public void Update()
    {
        bool isOn = Player.instance.equipment.selected == info;
        if (isOn && MenuSystem.isPlayerContext && ReInput.players.GetPlayer(0).GetButton(RewiredConsts.Action.Use))
            UseManipulator(true);
        else
            EndUseManipulator();
        currentMode.Refresh(isUsing, isOn);
    }

    public void UseManipulator(bool isShooting)
    {
        // OnUse fires only on the change into use; holding the button calls this every frame
        // without repeating the callback.
        if (!isUsing)
            currentMode.OnUse(isShooting, this);
        isUsing = true;
    }

    public void EndUseManipulator()
    {
        // OnStopUsing fires once per release, not on every idle frame.
        if (isUsing)
            currentMode.OnStopUsing();
        isUsing = false;
    }

    /// <summary>
    /// min and max are inclusive, so min (0,0,0) to max (1,1,1) gives 8 cells. With
    /// onlyModifySingleVoxel, only the cell holding center is used and the box is ignored. Returns
    /// true when at least one cell was removed.
    /// </summary>
    public static bool MODIFY_MOLE_TERRAIN(Vector3 center, Vector3Int min, Vector3Int max, Mode type, out DigResultInfo digResultInfo, bool onlyModifySingleVoxel)
    {
        digResultInfo = new DigResultInfo { FragmentIDs = new List<string>() };
        List<Vector3Int> cells = new List<Vector3Int>();
        if (onlyModifySingleVoxel)
        {
            cells.Add(World.WorldToCell(center));
        }
        else
        {
            for (int x = min.x; x <= max.x; x++)
            {
                for (int y = min.y; y <= max.y; y++)
                {
                    for (int z = min.z; z <= max.z; z++)
                        cells.Add(new Vector3Int(x, y, z));
                }
            }
        }
        foreach (Vector3Int cell in cells)
        {
            // Only Remove mode changes anything, and cells missing from voxelTypes are not
            // counted.
            if (type == Mode.Remove && GameData.voxelTypes.Remove(cell))
                digResultInfo.removedVoxels++;
        }
        return digResultInfo.removedVoxels > 0;
    }

    public static int GetMinimumPrimaryResourcesInGroundFromChangeset(Vector3Int min, Vector3Int max)
    {
        int remaining = 0;
        // Scans every stored cell rather than the box, and counts those that fall inside the
        // inclusive bounds.
        foreach (Vector3Int cell in GameData.voxelTypes.Keys)
        {
            if (cell.x >= min.x && cell.x <= max.x && cell.y >= min.y && cell.y <= max.y && cell.z >= min.z && cell.z <= max.z)
                remaining++;
        }
        return remaining;
    }

    public static void UpdateLocalMineChunkDiscoveredQuantity(int quantity)
    {
        discoveredMineQuantity = quantity;
    }
}
