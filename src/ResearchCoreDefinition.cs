/// <summary>
/// Research core machine definition with one core type; its instances report the ResearchCore
/// machine type.
/// </summary>
public class ResearchCoreDefinition : MachineDefinition<ResearchCoreInstance, ResearchCoreDefinition>
{
    public enum CoreType
    {
        Basic
    }

    public CoreType coreType;

    public override MachineTypeEnum GetInstanceType()
    {
        return MachineTypeEnum.ResearchCore;
    }
}
