using System.Collections.Generic;
using UnityEngine;

public class FunctionContainerForMachineInstance<T> where T : struct
{
    public delegate bool InstancePredicate(ref T me);
    public delegate bool ResourcesPredicate(ref T me, int resId, int count);
    public delegate List<ResourceStack> ResourcesFunction(ref T me);
    public delegate void InstanceAction(ref T me);
    public delegate bool TakeResourceFunction(ref T me, out ResourceStack stack, in Vector3Int takePos, int filterType, int maxCount);

    public InstancePredicate CanGiveAnyResource;
    public ResourcesPredicate CanGiveResources;
    public ResourcesFunction PeekResourcesToBeTaken;
    public InstanceAction RefreshInventoryState;
    public ResourcesFunction TakeAll;
    public TakeResourceFunction TakeAvailableRes;
}
