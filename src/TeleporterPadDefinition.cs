/// <summary>
/// Definition type for teleporter pads; it reports its machine type as TeleporterPad.
/// </summary>
public class TeleporterPadDefinition : MachineDefinition<TeleporterPadInstance, TeleporterPadDefinition>
{
    public override MachineTypeEnum GetInstanceType()
    {
        return MachineTypeEnum.TeleporterPad;
    }
}
