/*
 * Saves the scene's global fog flag before this camera renders and restores it afterwards, so
 * enableFog affects only this camera.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class ForceCameraFog : MonoBehaviour
{
    [SerializeField]
    public bool enableFog;
    public bool previousFogState;

    public void OnPreRender()
    {
        previousFogState = RenderSettings.fog;
        RenderSettings.fog = enableFog;
    }

    public void OnPostRender()
    {
        RenderSettings.fog = previousFogState;
    }
}
