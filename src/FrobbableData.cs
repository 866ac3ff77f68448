/*
 * Asset holding a prop's flags, read-only bounds and collision entries, plus a helper that turns
 * the first recognised collision entry into a world-space axis-aligned bounding box.
 */
using UnityEngine;
using NaughtyAttributes;

[CreateAssetMenu(menuName = "Prop Data/Frobbable Data", fileName = "Frobbable Data_")]
public class FrobbableData : ScriptableObject
{
	[Space(10)]
	public bool isDestructible;
	[ShowIf(nameof(isDestructible))]
	public DestructibleData destructibleData;

	[Space(10)]
	public bool isScannable;
	[ShowIf(nameof(isScannable))]
	public ScannableData scannableData;

	[Space(10)]
	public bool isInteractable;

	[Space(10)]
	public bool collideWithPlayer;

	[Space(10)]
	[ReadOnly]
	public Vector3 boundsSize;
	[ReadOnly]
	public Vector3 boundsCenter;

	[Space(10)]
	public StreamableData.ColliderData[] collisionData;

	/// <summary>
	/// Returns on the first entry whose type is 0, 1 or 2 and ignores the rest; an empty array, or
	/// one with only other types, gives a default Bounds at the origin with zero size.
	/// </summary>
	public Bounds GetBounds(in Matrix4x4 matrix, in float scale)
	{
		int count = collisionData.Length;

		for (int i = 0; i < count; i++)
		{
			StreamableData.ColliderData data = collisionData[i];

			switch (data.type)
			{
				case 0:
					return TransformBounds(matrix, scale, data.center, data.size);
				case 1:
					return TransformBounds(matrix, scale, data.center, Vector3.one * data.radius * 2f);
				case 2:
					return TransformBounds(matrix, scale, data.center, Vector3.one * Mathf.Max(data.radius, data.height) * 2f);
			}
		}

		return new();
	}

	private static Bounds TransformBounds(in Matrix4x4 matrix, in float scale, Vector3 center, Vector3 size)
	{
		// Each world axis sums the absolute matrix entries times the scaled half-extents, giving
		// the box that encloses the rotated one: a 90-degree turn about Y maps size (2,1,4) to
		// (4,1,2).
		Vector3 e = size * (0.5f * scale);
		Vector3 extents = new Vector3(
			Mathf.Abs(matrix.m00) * e.x + Mathf.Abs(matrix.m01) * e.y + Mathf.Abs(matrix.m02) * e.z,
			Mathf.Abs(matrix.m10) * e.x + Mathf.Abs(matrix.m11) * e.y + Mathf.Abs(matrix.m12) * e.z,
			Mathf.Abs(matrix.m20) * e.x + Mathf.Abs(matrix.m21) * e.y + Mathf.Abs(matrix.m22) * e.z);
		return new Bounds(matrix.MultiplyPoint3x4(center * scale), extents * 2f);
	}
}
