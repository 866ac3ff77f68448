public partial class HighVoltageCableMachineList
{
    public bool isAnyConnectableCollidersDirty;
    public bool isForceUpdating;

    /// <summary>
    /// Finds the first and last active indices below curCount, and both stay -1 when none is
    /// active. If 2, 5 and 7 are active, the result is start 2 and end 7.
    /// </summary>
    public void GetConnectionIndices(out int startIndex, out int endIndex)
    {
        startIndex = -1;
        endIndex = -1;
        for (int i = 0; i < curCount; i++)
        {
            if (!IsActive[i])
                continue;
            if (startIndex < 0)
                startIndex = i;
            endIndex = i;
        }
    }
}
