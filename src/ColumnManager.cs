/*
 * On a blowout, scans every registered machine and marks power as occluded for each machine whose
 * GameObject sits under this column in the hierarchy.
 */
using UnityEngine;

public class ColumnManager : MonoBehaviour
{
    public void ColumnBlowout()
    {
        foreach (GenericMachineInstanceRef machine in MachineManager.Instance.machineRefById.Values)
        {
            GameObject machineObject = machine.GetCommonInfo().myGameObject;
            // GetComponentInParent also checks the object itself, so machines placed directly on
            // the column's own object match too.
            if (machineObject != null && machineObject.GetComponentInParent<ColumnManager>() == this)
                machine.myMachine.SetOccludedPower(true);
        }
    }
}
