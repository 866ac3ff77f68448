/*
 * Attaches a MainReceiver to its production terminal callbacks, works out a size from the light
 * renderer, and stops blinking when the receiver is occluded.
 */
using UnityEngine;

public partial class MainReceiver
{
	public ProductionTerminalCallbacks ProductionTerminalCallbacksRef;
	public int limitPerResource;
	public float myResSize;
	public bool showHoverDescriptor;

	public void ResolveInstantiation(ProductionTerminalCallbacks callbacks)
	{
		ProductionTerminalCallbacksRef = callbacks;
		// The callbacks are stored even when their machine reference is invalid; in that case only
		// the machine assignment is skipped.
		if (callbacks.myMachineRef.isValid)
			AssignToNewMachine(callbacks.myMachineRef);
	}

	public void ResolveMySize()
	{
		Renderer body = lightRenderer;
		// Half the renderer's local Y scale: a scale of 4 gives 2, and a missing renderer gives 0.
		myResSize = body == null ? 0f : body.transform.localScale.y * 0.5f;
	}

	public void OnPoweredStateChanged(bool occluded)
	{
		if (occluded && currentlyBlinking)
		{
			// This stops every coroutine on the component, not only the blink.
			StopAllCoroutines();
			currentlyBlinking = false;
		}
	}
}
