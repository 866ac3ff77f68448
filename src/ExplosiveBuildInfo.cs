/*
 * Build info tagged as an explosive builder; Clone creates a new instance and fills it through
 * Clone(res).
 */
using System;

[Serializable]
public class ExplosiveBuildInfo : NetworkBuildInfo
{
    public override BuilderInfo.BuilderType builderType => BuilderInfo.BuilderType.ExplosiveBuilder;

    public override NetworkBuildInfo Clone()
    {
        var res = new ExplosiveBuildInfo();
        Clone(res);
        return res;
    }
}
