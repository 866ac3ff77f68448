/*
 * Stores a local position, rotation and scale and applies them to a renderer transform, first
 * re-parenting it under the anchor when one is given.
 */
using UnityEngine;

public class KnowledgeAttachmentOverrides : MonoBehaviour
{
	public enum AttachmentLocation
	{
		Zone
	}

	public Vector3 zonePosition;
	public Vector3 zoneEulerAngles;
	public Vector3 zoneScale = Vector3.one;

	public void ApplyForOnlyRenderer(Transform renderer, Transform anchor, AttachmentLocation location)
	{
		if (anchor != null)
			renderer.SetParent(anchor, false);
		renderer.localPosition = zonePosition;
		renderer.localEulerAngles = zoneEulerAngles;
		renderer.localScale = zoneScale;
	}
}
