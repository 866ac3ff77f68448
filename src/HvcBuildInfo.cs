using System;

[Serializable]
public class HvcBuildInfo : NetworkBuildInfo
{
    public override BuilderInfo.BuilderType builderType => BuilderInfo.BuilderType.HighVoltageCableBuilder;

    public override NetworkBuildInfo Clone()
    {
        var res = new HvcBuildInfo();
        Clone(res);
        return res;
    }
}
