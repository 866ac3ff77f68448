public partial class PlayerEquipment
{
    /// <summary>
    /// laserGun is the last tool that ToolFor checks when it matches an item.
    /// </summary>
    public LaserGun laserGun;
}
