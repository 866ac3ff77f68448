/*
 * Build info for the default machine-instance builder.
 */
using System;

[Serializable]
public class SimpleBuildInfo : NetworkBuildInfo
{
    public override BuilderInfo.BuilderType builderType => BuilderInfo.BuilderType.MachineInstanceDefaultBuilder;

    public override NetworkBuildInfo Clone()
    {
        var res = new SimpleBuildInfo();
        // Fills a new SimpleBuildInfo from this one so the clone keeps the concrete type.
        Clone(res);
        return res;
    }
}
