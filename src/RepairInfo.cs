[System.Serializable]
public partial class RepairInfo : NetworkActionInfo
{
    /// <summary>
    /// Instance ID of the machine this repair targets.
    /// </summary>
    public uint machineID;
}
