/*
 * Chain build info that reports the same MassTransitBuilder type; Clone creates a new instance and
 * fills it through the base Clone overload.
 */
using System;

[Serializable]
public class MassTransitChainBuildInfo : NetworkBuildInfo
{
    public override BuilderInfo.BuilderType builderType => BuilderInfo.BuilderType.MassTransitBuilder;

    public override NetworkBuildInfo Clone()
    {
        var res = new MassTransitChainBuildInfo();
        Clone(res);
        return res;
    }
}
