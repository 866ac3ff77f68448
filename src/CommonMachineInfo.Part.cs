public partial struct CommonMachineInfo
{
    public bool IsProtected;

    /// <summary>
    /// An id of zero counts as unowned; any other id counts as owned.
    /// </summary>
    public bool Owned => myMachineId != 0;
}
