/*
 * Spawns cube marker objects: the nested struct creates its list on first use, then instantiates a
 * copy of the given prefab at a position, activates it and records it.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuilderUI : MonoBehaviour
{
	public struct CubeMarkerPool
	{
		public List<GameObject> spawnedCubes;

		public void RequestAndSpawnSpecialCube(Vector3 position, GameObject cubeOption)
		{
			// A default struct leaves the list null, so it is created on the first request.
			if (spawnedCubes == null)
				spawnedCubes = new List<GameObject>();
			GameObject cube = Object.Instantiate(cubeOption);
			cube.transform.position = position;
			cube.SetActive(true);
			spawnedCubes.Add(cube);
		}
	}
}
