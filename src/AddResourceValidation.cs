/// <summary>
/// A resource qualifies only if it is non-null, not nullInfo, and the amount is above zero.
/// </summary>
public static class AddResourceValidation
{
    public static bool CanDeductResourcesAnyAmount(ResourceInfo res, int amount)
    {
        return res != null && res != ResourceInfo.nullInfo && amount > 0;
    }
}
