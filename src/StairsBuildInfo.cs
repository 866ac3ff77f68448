/*
 * Build info for the stairs builder.
 */
using System;

[Serializable]
public class StairsBuildInfo : NetworkBuildInfo
{
    public override BuilderInfo.BuilderType builderType => BuilderInfo.BuilderType.StairsBuilder;

    public override NetworkBuildInfo Clone()
    {
        var res = new StairsBuildInfo();
        // The clone keeps the concrete StairsBuildInfo type.
        Clone(res);
        return res;
    }
}
