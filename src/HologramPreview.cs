/*
 * Runs a callback only when this preview is an axle connector preview and the Unity object has not
 * been destroyed.
 */
using UnityEngine;

public class HologramPreview : MonoBehaviour
{
    public void ExecuteSafe(System.Action<AxleConnectorHologramPreview> action)
    {
        if (this != null && this is AxleConnectorHologramPreview axlePreview)
            action(axlePreview);
    }
}
