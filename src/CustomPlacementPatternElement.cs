/*
 * Builds a rotation that takes pitch and roll from the given angles and yaw from the grid
 * rotation.
 */
using UnityEngine;

public static class CustomPlacementPatternElement
{
	public static Quaternion GetBaseRotation(Quaternion gridRotation, Vector3 eulerAngles)
	{
		return Quaternion.Euler(eulerAngles.x, gridRotation.eulerAngles.y, eulerAngles.z);
	}
}
