/*
 * Lets an inserter give up what it holds. PeekResourcesToTake reports the held stack as a list of
 * at most one entry without changing state. TakeAll returns that same list and then zeroes the
 * held type and count.
 */
using System.Collections.Generic;

public partial struct InserterInstance
{
    public void CopyFrom(in InserterInstance src)
    {
        this = src;
    }

    public static List<ResourceStack> TakeAll(ref InserterInstance me)
    {
        List<ResourceStack> taken = PeekResourcesToTake(ref me);
        me.currentHeldResType = 0;
        me.currentHeldStackCount = 0;
        return taken;
    }

    public static List<ResourceStack> PeekResourcesToTake(ref InserterInstance me)
    {
        List<ResourceStack> stacks = new List<ResourceStack>();
        if (me.isHoldingResource && me.currentHeldStackCount > 0)
            stacks.Add(new ResourceStack(me.currentHeldResType, me.currentHeldStackCount));
        return stacks;
    }
}
