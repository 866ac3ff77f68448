/*
 * A build record for placing at many grid positions at once, tagged as the MultiPlaceBuilder type.
 * Clone fills the base fields through the base helper, then copies its own fields. The position
 * list and cost dictionary get new containers, so adding or removing entries on a copy leaves the
 * original's collections alone. The entries themselves are carried over as they stand.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MultiPlaceBuildInfo : NetworkBuildInfo
{
    public uint builderNetId;
    public int buildResourceID;
    public uint buildParentId;
    public List<Vector3Int> allPositions = new List<Vector3Int>();
    public int buildFacing;
    public int buildColorID;
    public Vector3 buildWorldPos;
    public int variationId;
    public bool putInInventory;
    public Dictionary<InventorySlot, ResourceStack> allCosts = new Dictionary<InventorySlot, ResourceStack>();

    public override BuilderInfo.BuilderType builderType => BuilderInfo.BuilderType.MultiPlaceBuilder;

    public override NetworkBuildInfo Clone()
    {
        var res = new MultiPlaceBuildInfo();
        Clone(res);
        res.builderNetId = builderNetId;
        res.buildResourceID = buildResourceID;
        res.buildParentId = buildParentId;
        res.allPositions = new List<Vector3Int>(allPositions);
        res.buildFacing = buildFacing;
        res.buildColorID = buildColorID;
        res.buildWorldPos = buildWorldPos;
        res.variationId = variationId;
        res.putInInventory = putInInventory;
        res.allCosts = new Dictionary<InventorySlot, ResourceStack>(allCosts);
        return res;
    }
}
