public partial class ProductionTerminalDefinition
{
    /// <summary>
    /// Every definition starts with its own new layout, never shared.
    /// </summary>
    public MachineGridLayout myGridLayout = new MachineGridLayout();
    public int receiverLimitPerResource = 1;
    public float receiverHeightOffset;
}
