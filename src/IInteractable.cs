/*
 * Contract for interactable objects: a transform, prompt override text, availability flags, and an
 * Interact call.
 */
using UnityEngine;

public interface IInteractable
{
    Transform transform { get; }
    string interactButtonPromptOverride { get; }
    bool interactable { get; }
    bool showHudPrompt { get; }
    void Interact();
}
