/*
 * Build info tagged with the MassTransitBuilder type; Clone creates a new instance and fills it
 * through the base Clone overload.
 */
using System;

[Serializable]
public class MassTransitBuildInfo : NetworkBuildInfo
{
    public override BuilderInfo.BuilderType builderType => BuilderInfo.BuilderType.MassTransitBuilder;

    public override NetworkBuildInfo Clone()
    {
        var res = new MassTransitBuildInfo();
        Clone(res);
        return res;
    }
}
