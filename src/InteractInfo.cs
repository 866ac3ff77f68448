/*
 * Identifies an interaction target by machine id. It resolves the id through the network library
 * to the first interactable component under the machine's game object, and calls Interact on it on
 * the client.
 */
using System;
using UnityEngine;

[Serializable]
public class InteractInfo : NetworkActionInfo
{
    public uint machineID;

    public override void ProcessOnClient()
    {
        FindInteractable()?.Interact();
    }

    public IInteractable FindInteractable()
    {
        GenericMachineInstanceRef machine = NetworkLibrary.GetGenericMachineInstance(machineID);
        // Invalid ids and machines without a game object both yield null, which ProcessOnClient
        // skips through the null-conditional call.
        if (!machine.isValid)
            return null;
        GameObject machineObject = machine.GetCommonInfo().myGameObject;
        return machineObject != null ? machineObject.GetComponentInChildren<IInteractable>() : null;
    }

    public override string ToString()
    {
        return $"{nameof(machineID)}: {machineID}";
    }
}
