/*
 * Registers the most recently awoken zone in main and keeps its renderer on the configured
 * material.
 */
using UnityEngine;

public class SafeZone : MonoBehaviour
{
	public static SafeZone main;

	public Material zoneMaterial;

	public void Awake()
	{
		main = this;
	}

	public void OnDestroy()
	{
		// Clears main only if it still points here, so destroying an older zone leaves a newer one
		// registered.
		if (main == this)
			main = null;
	}

	public void MaintainMaterial()
	{
		Renderer zoneRenderer = GetComponent<Renderer>();
		// Writes sharedMaterial, which avoids the per-renderer material copy that writing material
		// would create.
		if (zoneRenderer != null && zoneMaterial != null && zoneRenderer.sharedMaterial != zoneMaterial)
			zoneRenderer.sharedMaterial = zoneMaterial;
	}
}
