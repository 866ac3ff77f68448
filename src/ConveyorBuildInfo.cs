/*
 * Build payload tagged for the conveyor builder; Clone creates a new instance and passes it to the
 * base Clone overload to fill.
 */
using System;

[Serializable]
public class ConveyorBuildInfo : NetworkBuildInfo
{
    public override BuilderInfo.BuilderType builderType => BuilderInfo.BuilderType.ConveyorBuilder;

    public override NetworkBuildInfo Clone()
    {
        var res = new ConveyorBuildInfo();
        Clone(res);
        return res;
    }
}
