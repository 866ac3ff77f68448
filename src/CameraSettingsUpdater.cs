/*
 * Holds references to the camera, its arms object, the Beautify effect and two post-process
 * layers.
 */
using BeautifyEffect;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public class CameraSettingsUpdater : MonoBehaviour
{
	public GameObject playerCameraArms;

	public Camera cam;

	public Beautify beautify;

	public PostProcessLayer ppl;

	public PostProcessLayer armPpl;
}
