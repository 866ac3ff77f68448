/*
 * Interfaces for machine instance structs. The one-parameter interface gives default bodies for
 * updates, deconstruction and resource adding, and those bodies forward to
 * GenericMachineResourceFunctions. The two-parameter interface adds the definition and takes the
 * function container from it.
 */
using System.Collections.Generic;
using UnityEngine;

public interface IMachineInstance<T> : IUntypedMachineInstance where T : struct, IMachineInstance<T>
{
    ref CommonMachineInfo GetCommonInfoRef(ref T inst);

    ref GridInfo GetGridInfoRef(ref T inst);

    ref PowerInfo GetPowerInfoRef(ref T inst);

    void SetMyGridInfo(GridInfo newGridInfo);

    void SetGameObjReference(GameObject obj);

    void CopyFrom(in T src);

    void SimUpdate(float dt)
    {
    }

    void RefreshInventoryState()
    {
    }

    FunctionContainerForMachineInstance<T> GetFunctionContainer()
    {
        return null;
    }

    List<ResourceStack> GetAllResourcesOnDeconstruct()
    {
        // Casting this to T yields a struct copy, and the helper reads the inventories through
        // that copy.
        T self = (T)this;
        return GenericMachineResourceFunctions.GetResourcesFromAllInventories(ref self);
    }

    bool ValidateAddResources(int resId, int inventoryIndex, out int slotNum, AddResourceValidationType validationType)
    {
        // The default validation forwards to ValidateAddResourceSimple, which AddResourcesSimple
        // in turn calls back through ValidateAddResources.
        return GenericMachineResourceFunctions.ValidateAddResourceSimple((T)this, resId, inventoryIndex, out slotNum, validationType);
    }

    bool AddResources(int resId, out int remainder, int count)
    {
        T self = (T)this;
        // Returns true if any units were placed, and remainder holds whatever did not fit.
        return GenericMachineResourceFunctions.AddResourcesSimple(ref self, resId, out remainder, count);
    }
}

public interface IMachineInstance<T, V> : IMachineInstance<T> where T : struct, IMachineInstance<T, V> where V : MachineDefinition<T, V>
{
    V myDef { get; set; }

    FunctionContainerForMachineInstance<T> funcStruct { get; }

    FunctionContainerForMachineInstance<T> IMachineInstance<T>.GetFunctionContainer()
    {
        // With no definition, the container is null.
        return myDef == null ? null : myDef.funcContainer;
    }
}
