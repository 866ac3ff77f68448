/*
 * Carries one terrain edit (mode, center point, shape, size and integer bounds) and applies it on
 * each client. ProcessOnClient calls ManipulateTerrain. That method stops early when local terrain
 * is not mutable or the shape/size pair fails ValidateMOLEShape; otherwise it hands the bounds to
 * TerrainManipulator.MODIFY_MOLE_TERRAIN. Only when that call reports changes does the client
 * refresh the discovered resource quantity, report dug fragments to the scanner UI and notify
 * machines. intMin and intMax are shared by the terrain edit, the resource-quantity query and the
 * machine notification.
 */
using UnityEngine;

[System.Serializable]
public class MOLEActionInfo : NetworkActionInfo
{
    #region Shape
    public enum Shape
    {
        Invalid,
        Sphere,
        Cube,
        Cylinder
    }
    #endregion

    #region Instance Data
    /// <summary>
    /// Edit mode for this action; only Remove also sends the terrain-changed notification to
    /// machines in ManipulateTerrain.
    /// </summary>
    public TerrainManipulator.Mode type;
    public Vector3 centerPt;
    public Shape shape;
    public int currentSize;
    public int miningTier;
    public int digPower;
    public bool canMineOre;
    public string instigatingPlayerNetworkID;

    /// <summary>
    /// Integer bounds of the edited region, passed unchanged to the terrain edit, the resource
    /// query and Notify_TerrainChanged.
    /// </summary>
    public Vector3Int intMin, intMax;
    #endregion

    #region Mirror Calls
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void ProcessOnClient()
    {
        bool madeChanges = false;
        // Starts at default because ManipulateTerrain's early returns never assign it, so an
        // immutable terrain or an invalid shape leaves no final result and madeChanges false.
        TerrainManipulator.DigResultInfo digResultInfo = default;
        ManipulateTerrain(out madeChanges, ref digResultInfo);

        // When the edit changed nothing, no follow-up runs. When it did, the structure-change
        // notice at centerPt is sent whether or not the dig produced a final result.
        if (madeChanges)
        {
            // Refresh discovered quantity
            if (digResultInfo.HasFinalResult)
            {
                // The minimum primary resources still in the ground within the bounds feed the
                // local chunk's discovered quantity, and then each fragment the dig uncovered is
                // reported to the scanner.
                int minimumPrimaryResourceMinedWithChangeset = TerrainManipulator.GetMinimumPrimaryResourcesInGroundFromChangeset(intMin, intMax);
                TerrainManipulator.UpdateLocalMineChunkDiscoveredQuantity(minimumPrimaryResourceMinedWithChangeset);

                foreach(string fragId in digResultInfo.FragmentIDs)
                {
                    GameUI._instance.Scanner.FragmentFoundDig(fragId);
                }
            }

            // Notifies machines to check if that cache is still valid
            MachineManager.Instance?.Notify_StructureChangedAtPosition(centerPt);
        }
    }
    #endregion

    //=================================================================================
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void ManipulateTerrain(out bool madeChanges, ref TerrainManipulator.DigResultInfo digResultInfo)
    {
        // Cleared first so that every early return reports no change.
        madeChanges = false;

        if (TerrainManipulator.IsLocalTerrainMutable == false)
        {
            return;
        }

        // A shape/size pair outside the allowed table rejects the whole edit; for example, a Cube
        // of size 3 fails and nothing is modified.
        if (ValidateMOLEShape() == false)
        {
            return;
        }

        // In the offset-adjusted coordinate system, the world is shifted before the edit by the
        // chunk offset scaled by CHUNK_SIZE; for example, an offset of (1,0,2) becomes
        // (CHUNK_SIZE, 0, 2×CHUNK_SIZE).
        if (World.IsUsingOffsetAdjustedCoordinateSystem)
        {
            World.AdjustForChunkCoordOffset(new Vector3Int(
                    World.ChunkCoordOffset.x,
                    World.ChunkCoordOffset.y,
                    World.ChunkCoordOffset.z)
                * MachineManager.CHUNK_SIZE);
        }

        // Only a Cube of size 2 is flagged to touch a single voxel; every other valid pair edits
        // the whole bounds.
        bool onlyModifySingleVoxel = shape == MOLEActionInfo.Shape.Cube && currentSize == 2;
        madeChanges = TerrainManipulator.MODIFY_MOLE_TERRAIN(centerPt, intMin, intMax, type, out digResultInfo, onlyModifySingleVoxel);
        
        // Only a successful removal notifies machines, passing the bounds and the instigating
        // player's network ID.
        if (madeChanges && type == TerrainManipulator.Mode.Remove)
        {
            MachineManager.Instance?.Notify_TerrainChanged(intMin, intMax, instigatingPlayerNetworkID);
        }
    }

    //=================================================================================
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public bool ValidateMOLEShape()
    {
        // Each shape accepts its own fixed sizes. A Cylinder of size 12 passes through the 10–19
        // range, a Cylinder of size 8 fails, and a Sphere accepts 40 while a Cube does not.
        // Invalid and any unlisted enum value return false.
        switch (shape)
        {
            case Shape.Cube:
                return currentSize == 2 || currentSize == 4 || currentSize == 6 || currentSize == 8 || currentSize == 15 || currentSize == 17 || currentSize == 20;
            case Shape.Cylinder:
                return currentSize == 0 || currentSize == 2 || currentSize == 4 || currentSize == 6 || (currentSize >= 10 && currentSize <= 19);
            case Shape.Sphere:
                return currentSize == 1 || currentSize == 2 || currentSize == 3 || currentSize == 4 || currentSize == 5 || currentSize == 6 || currentSize == 8 || currentSize == 10 || currentSize == 15 || currentSize == 20 || currentSize == 40;
            case Shape.Invalid:
            default:
                return false;
        }
    }

    //=================================================================================
    #region Utils
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override string ToString()
    {
        // centerPt is printed with three decimals; the dig power, ore flag and bounds are left
        // out.
        return $"{base.ToString()} :: center: {centerPt:F3}, shape:{shape}, size:{currentSize}, tier:{miningTier}, type:{type}";
    }
    #endregion
}
