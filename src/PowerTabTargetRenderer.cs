/*
 * Unity component holding the resource info attached to its GameObject.
 */
using UnityEngine;

public class PowerTabTargetRenderer : MonoBehaviour
{
	public ResourceInfo attachedInfo;
}
