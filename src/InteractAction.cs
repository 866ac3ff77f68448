/*
 * Network action carrying an interaction target; the host accepts it only when a matching
 * interactable is found and currently reports itself interactable.
 */
using System;
using Mirror;

[Serializable]
public class InteractAction : NetworkAction
{
    public InteractInfo info;

    public override NetworkActionInfo GetInfo()
    {
        return info;
    }

    public override bool ProcessOnHost(NetworkConnectionToClient sender)
    {
        IInteractable interactable = info.FindInteractable();
        return interactable != null && interactable.interactable;
    }
}
