/*
 * Each UI update casts a ray from the player camera to find the interactable and machine being
 * looked at, records them as current and last-inspected targets, outlines the interactable and
 * triggers it when the Interact button is pressed. TurnOffOutline removes a host from the outlined
 * set.
 */
using System.Collections.Generic;
using Rewired;
using UnityEngine;

public partial class PlayerInteraction
{
    [SerializeField] public MonoBehaviour interactables;
    [SerializeField] public MonoBehaviour placeablesAndBlueprints;
    [SerializeField] public MonoBehaviour takeables;
    [SerializeField] public MonoBehaviour placeables;

    public readonly HashSet<IInteractable> outlinedInteractables = new HashSet<IInteractable>();

    public void UpdateUI()
    {
        Transform view = Player.instance.cam.transform;
        // Targets are reset first, so a ray that misses leaves no stale target from the previous
        // frame.
        targetInteractable = null;
        targetMachineRef = GenericMachineInstanceRef.Null;
        _targetMachineCollider = null;

        // The ray runs along the camera forward up to interactionRange and hits only layers in
        // defaultMask.
        if (Physics.Raycast(new Ray(view.position, view.forward), out RaycastHit hit, interactionRange, defaultMask, QueryTriggerInteraction.UseGlobal))
        {
            targetInteractable = hit.collider.GetComponentInParent<IInteractable>();

            Frobbable frobbable = hit.collider.GetComponentInParent<Frobbable>();
            // Only a valid machine reference updates the targets; lastInspected values survive
            // frames that look elsewhere.
            if (frobbable != null && frobbable.myMachineRef.isValid)
            {
                targetMachineRef = frobbable.myMachineRef;
                _targetMachineCollider = hit.collider;
                lastInspectedMachineRef = targetMachineRef;
                // Powered machines are also remembered separately, so the last powered machine
                // stays available after looking at an unpowered one.
                if (targetMachineRef.GetPowerInfo().requiresPower)
                {
                    lastInspectedPowerableMachineRef = targetMachineRef;
                }
            }
        }

        if (targetInteractable != null && targetInteractable.interactable)
        {
            // The set ignores duplicates, so looking at the same host each frame adds it once.
            outlinedInteractables.Add(targetInteractable);
            hasOutlineOn = true;
            // GetButtonDown fires on the press frame only, so holding the button interacts once.
            if (ReInput.players.GetPlayer(0).GetButtonDown("Interact"))
                targetInteractable.Interact();
        }
    }

    public void TurnOffOutline(IInteractable host)
    {
        outlinedInteractables.Remove(host);
    }
}
