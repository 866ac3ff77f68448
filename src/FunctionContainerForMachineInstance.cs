/*
 * Per-machine-type bundle of optional delegates that act on a struct instance by ref: resource
 * queries, taking, adding and inventory refresh. Any delegate may be null, and FuncMachineInstance
 * checks before it invokes one. The bundle also carries axle connector lists, which Clear replaces
 * with lists from shared static stacks when any are pooled and with new lists otherwise.
 */
using System.Collections.Generic;
using UnityEngine;

public class FunctionContainerForMachineInstance<T> where T : struct
{
    public delegate bool InstancePredicate(ref T me);
    public delegate bool ResourcesPredicate(ref T me, int resId, int count);
    public delegate List<ResourceStack> ResourcesFunction(ref T me);
    public delegate void InstanceAction(ref T me);
    public delegate bool TakeResourceFunction(ref T me, out ResourceStack stack, in Vector3Int takePos, int filterType, int maxCount);
    public delegate bool AddResourcesFunction(ref T me, int resId, out int remainder, int count);

    /// <summary>
    /// A static field in a generic class exists once per closed type, so each T has its own pair of
    /// pools.
    /// </summary>
    public static readonly Stack<List<AxleConnector>> visibleAxleConnectorsStack = new Stack<List<AxleConnector>>();
    public static readonly Stack<List<AxleConnector>> overlapAxleConnectorsStack = new Stack<List<AxleConnector>>();

    public InstancePredicate CanGiveAnyResource;
    public ResourcesPredicate CanGiveResources;
    public ResourcesFunction PeekResourcesToBeTaken;
    public InstanceAction RefreshInventoryState;
    public ResourcesFunction TakeAll;
    public TakeResourceFunction TakeAvailableRes;
    public AddResourcesFunction addResourcesDelegate;
    public List<AxleConnector> visibleAxleConnectors = new List<AxleConnector>();
    public List<AxleConnector> overlapAxleConnectors = new List<AxleConnector>();
    public readonly InventoryFunctions inventory = new InventoryFunctions();

    public static FunctionContainerForMachineInstance<T> GenerateFunctionContainerForMachineInstance()
    {
        return new FunctionContainerForMachineInstance<T>();
    }

    public void Clear()
    {
        // Pops a pooled list when the stack has one, otherwise allocates a new one.
        visibleAxleConnectors = visibleAxleConnectorsStack.Count > 0 ? visibleAxleConnectorsStack.Pop() : new List<AxleConnector>();
        overlapAxleConnectors = overlapAxleConnectorsStack.Count > 0 ? overlapAxleConnectorsStack.Pop() : new List<AxleConnector>();
        // A popped list may still hold entries from its last use, so both lists are emptied after
        // they are swapped in.
        visibleAxleConnectors.Clear();
        overlapAxleConnectors.Clear();
    }
}
