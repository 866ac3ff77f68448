[System.Serializable]
public partial class RepairAction : NetworkAction
{
    public RepairInfo info;

    /// <summary>
    /// Returns this repair's payload for the network pipeline.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override NetworkActionInfo GetInfo() => info;
}
