/*
 * Generic helpers over struct machine instances. They call the per-type delegates in
 * FunctionContainerForMachineInstance when these are set, and otherwise fall back to
 * GenericMachineResourceFunctions or to a direct scan of the instance's resource inventories.
 * Methods that take the instance by value work on a local copy, so any delegate they call changes
 * that copy and not the caller's struct.
 */
using System.Collections.Generic;
using UnityEngine;

public static class FuncMachineInstance
{
    public static void SetGameObjReference<T>(ref T inst, ref FunctionContainerForMachineInstance<T> funcStruct, GameObject obj) where T : struct, IMachineInstance<T>
    {
        funcStruct = inst.GetFunctionContainer();
        // inst is passed by ref, so the game object is written through the caller's struct rather
        // than through a copy.
        inst.GetCommonInfoRef(ref inst).myGameObject = obj;
    }

    public static void RefreshInventoryState<T>(T inst, ref Inventory inventory) where T : struct, IMachineInstance<T>
    {
        // Does nothing when the type has no container or no RefreshInventoryState delegate; the
        // delegate receives this method's copy of inst.
        inst.GetFunctionContainer()?.RefreshInventoryState?.Invoke(ref inst);
    }

    public static List<ResourceStack> GetAllResourcesOnDeconstruct<T>(ref T me) where T : struct, IMachineInstance<T>
    {
        return GenericMachineResourceFunctions.GetResourcesFromAllInventories(ref me);
    }

    public static bool ValidateAddResources<T>(ref T me, int resId, int inventoryIndex, out int slotNum, AddResourceValidationType validationType) where T : struct, IMachineInstance<T>
    {
        return GenericMachineResourceFunctions.ValidateAddResourceSimple(me, resId, inventoryIndex, out slotNum, validationType);
    }

    public static bool CanGiveAnyResource<T>(T inst) where T : struct, IMachineInstance<T>
    {
        FunctionContainerForMachineInstance<T> funcs = inst.GetFunctionContainer();
        if (funcs != null && funcs.CanGiveAnyResource != null)
            return funcs.CanGiveAnyResource(ref inst);
        // Fallback: true when collecting all inventories yields at least one stack, e.g. a single
        // ore stack gives Count 1 and true.
        return GenericMachineResourceFunctions.GetResourcesFromAllInventories(ref inst).Count > 0;
    }

    public static bool CanGiveResources<T>(T inst, int resId, int count) where T : struct, IMachineInstance<T>
    {
        FunctionContainerForMachineInstance<T> funcs = inst.GetFunctionContainer();
        if (funcs != null && funcs.CanGiveResources != null)
            return funcs.CanGiveResources(ref inst, resId, count);
        // Fallback stops at the first inventory whose Contains(resId, count) passes; amounts split
        // across inventories are not added together here.
        Inventory[] inventories = inst.GetCommonInfoRef(ref inst).resourceInventories;
        // A machine with no inventory array can give nothing.
        if (inventories == null)
            return false;
        foreach (Inventory inv in inventories)
        {
            if (inv.Contains(resId, count))
                return true;
        }
        return false;
    }

    public static bool AddResources<T>(ref T me, int resId, out int remainder, int count) where T : struct, IMachineInstance<T>
    {
        return GenericMachineResourceFunctions.AddResourcesSimple(ref me, resId, out remainder, count);
    }
}
