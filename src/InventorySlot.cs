/*
 * Wraps a resource id and converts implicitly to and from int. ByName looks a resource up by any
 * matcher and falls back to the null info's id when none matches. The two tool properties repeat
 * that lookup on every access.
 */
using System;

[Serializable]
public struct InventorySlot
{
    public int resId;

    public InventorySlot(int resId)
    {
        this.resId = resId;
    }

    public static InventorySlot ScanTool => ByName("Scanner");

    public static InventorySlot ResizerTool => ByName("Resizer");

    public static InventorySlot ByName(string resourceName)
    {
        ResourceInfo info = ResourceInfo.GetResourceInfoFromAnyMatcher(resourceName);
        return new InventorySlot(info != null ? info.UniqueId : ResourceInfo.nullInfo.UniqueId);
    }

    public static implicit operator int(InventorySlot slot)
    {
        return slot.resId;
    }

    public static implicit operator InventorySlot(int resId)
    {
        return new InventorySlot(resId);
    }
}
