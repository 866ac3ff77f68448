/// <summary>
/// Two operations with implicit values: SET is 0 and COMBINE_ADD is 1.
/// </summary>
public enum OperationType
{
    SET,
    COMBINE_ADD
}
