/*
 * Camera component that exposes a public pre-render delegate other code can assign.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CameraEventHandler : MonoBehaviour
{
    public delegate void PreRenderEvent();
    public PreRenderEvent OnPreRenderEvent;

}
