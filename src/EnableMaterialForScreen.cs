/*
 * Component holding a per-object list of enable flags.
 */
using UnityEngine;

public class EnableMaterialForScreen : MonoBehaviour
{
	public bool[] enableObjects;
}
