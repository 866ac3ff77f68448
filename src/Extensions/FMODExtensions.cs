/*
 * Converts a position to FMOD 3D attributes with a fixed +Z forward, +Y up and zero velocity.
 */
using UnityEngine;

namespace Extensions
{
	public static class FMODExtensions
	{
		public static FMOD.ATTRIBUTES_3D To3DAttributes(this Vector3 position)
		{
			return new FMOD.ATTRIBUTES_3D
			{
				position = new FMOD.VECTOR { x = position.x, y = position.y, z = position.z },
				forward = new FMOD.VECTOR { z = 1f },
				up = new FMOD.VECTOR { y = 1f }
			};
		}
	}
}
