/*
 * Helpers for a production terminal's visuals: finding the placed terminal under this object,
 * listing receiver cells around a layout, spawning placement prefabs and toggling unlock-level
 * groups.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class ProductionTerminalCallbacks
{
    public GenericMachineInstanceRef machineRef;
    public bool isActive;
    public GameObject faultBox;
    public GameObject unlockInfoBox;

    /// <summary>
    /// Uses the live instance's definition and falls back to the cached copy when instRef is
    /// invalid.
    /// </summary>
    public ProductionTerminalDefinition myDef => instRef.isValid ? instRef.Get().myDef : cachedInstance.myDef;

    public GenericMachineInstanceRef GetSafeVisualInstMachineRef()
    {
        MachineManager manager = MachineManager.Instance;
        // With no valid ref held, the terminal at this object's rounded position is looked up and
        // cached.
        if (!machineRef.isValid && manager != null && manager.TryGetMachineAt(Vector3Int.RoundToInt(transform.position), out GenericMachineInstanceRef placed) && placed.machineType == MachineTypeEnum.ProductionTerminal)
            machineRef = placed;
        return machineRef.isValid ? machineRef : GenericMachineInstanceRef.Null;
    }

    public MachineInstanceRef<ProductionTerminalInstance> GetCachedInstListRef()
    {
        return (MachineInstanceRef<ProductionTerminalInstance>)GetSafeVisualInstMachineRef();
    }

    public bool IsInteractable(GenericMachineInstanceRef terminalRef)
    {
        return terminalRef.isValid && terminalRef.GetGridInfo().isActive;
    }

    public IEnumerable<Vector3Int> ReceiverPositionsRelative(MachineGridLayout layout)
    {
        // One cell just outside the middle of each side, size.y being depth along z; e.g. size
        // (3,5) yields (-1,0,2), (3,0,2), (1,0,-1) and (1,0,5).
        int midX = (layout.size.x - 1) / 2;
        int midZ = (layout.size.y - 1) / 2;
        yield return new Vector3Int(-1, 0, midZ);
        yield return new Vector3Int(layout.size.x, 0, midZ);
        yield return new Vector3Int(midX, 0, -1);
        yield return new Vector3Int(midX, 0, layout.size.y);
    }

    public GameObject InstantiatePlacementPrefab(GameObject prefab)
    {
        GameObject placed = Instantiate(prefab);
        placed.SetActive(true);
        return placed;
    }

    public void SetGroupActive(int level, bool active, bool includeInactive)
    {
        // level is 1-based; out-of-range levels or a null group do nothing.
        if (level < 1 || level > unlockLevelToggleObjects.Count || unlockLevelToggleObjects[level - 1].group == null)
            return;
        foreach (GameObject toggled in unlockLevelToggleObjects[level - 1].group)
        {
            // With includeInactive false, only objects currently active are changed.
            if (toggled != null && (includeInactive || toggled.activeSelf))
                toggled.SetActive(active);
        }
    }
}
