/*
 * Build request for a research core, carrying its position and facing.
 */
using System;
using UnityEngine;

[Serializable]
public class ResearchCoreBuildInfo : NetworkBuildInfo
{
    public Vector3Int buildPosition;
    public int buildFacing;

    public override BuilderInfo.BuilderType builderType => BuilderInfo.BuilderType.ResearchCoreBuilder;

    public override NetworkBuildInfo Clone()
    {
        var res = new ResearchCoreBuildInfo();
        // Base fields are copied first, then the two own fields.
        Clone(res);
        res.buildPosition = buildPosition;
        res.buildFacing = buildFacing;
        return res;
    }
}
