/*
 * Makes a generator's visual object interactable: Interact resolves the machine behind the visual
 * and cranks it through PowerGeneratorDefinition.ActivateCrank.
 */
using UnityEngine;
using static GPUI_Manager;

public class PowerGeneratorVisuals : MachineVisuals<PowerGeneratorInstance, PowerGeneratorDefinition>, IInteractable
{
    // IInteractable
    public GenericMachineInstanceRef myMachineRef => GetSafeVisualInstMachineRef();
    public string interactButtonPromptOverride => default;
    public bool interactable => myMachineRef.isValid && IsInteractable(myMachineRef);
    public bool showHudPrompt => myDef.ShowInteractHudPrompt();
    public void Interact()
    {
        var gmi = GetSafeVisualInstMachineRef();

        // A null or invalid reference ends the interaction without cranking.
        if (gmi == null || !gmi.isValid)
            return;

        var inst = (MachineInstanceRef<PowerGeneratorInstance>)gmi;

        PowerGeneratorDefinition.ActivateCrank(inst);
    }

    Transform IInteractable.transform => transform;
}
