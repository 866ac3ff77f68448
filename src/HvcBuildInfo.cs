/*
 * Build payload for high-voltage cables that adds an end position. Clone fills the base fields
 * through the base overload, then copies endPos.
 */
using System;
using UnityEngine;

[Serializable]
public class HvcBuildInfo : NetworkBuildInfo
{
    public Vector3 endPos;

    public override BuilderInfo.BuilderType builderType => BuilderInfo.BuilderType.HighVoltageCableBuilder;

    public override NetworkBuildInfo Clone()
    {
        var res = new HvcBuildInfo();
        Clone(res);
        res.endPos = endPos;
        return res;
    }
}
