/*
 * Looks up the machine in its own world cell again on each access. Interaction and the HUD prompt
 * are offered only while that machine is valid, and Interact opens the menu for it.
 */
using UnityEngine;

public class MachineMenuInteraction : MonoBehaviour, IInteractable
{
	public UIMenu menu;

	public GenericMachineInstanceRef myMachineRef => MachineManager.Instance.TryGetMachineAt(World.WorldToCell(transform.position), out GenericMachineInstanceRef machine) ? machine : GenericMachineInstanceRef.Null;
	public string interactButtonPromptOverride => default;
	public bool interactable => myMachineRef.isValid;
	public bool showHudPrompt => interactable;

	public void Interact()
	{
		menu.OpenFor(myMachineRef);
	}

	Transform IInteractable.transform => transform;
}
