public class ResearchCoreDefinition : ResourceInfo
{
    public enum CoreType
    {
        Basic
    }

    public CoreType coreType;
}
