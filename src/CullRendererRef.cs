/*
 * Holds a set of renderers and re-enables all of them, skipping null or destroyed entries.
 */
using UnityEngine;

public class CullRendererRef
{
    public Renderer[] renderers = new Renderer[0];

    public void ActivateAll()
    {
        foreach (Renderer renderer in renderers)
        {
            if (renderer != null)
                renderer.enabled = true;
        }
    }
}
