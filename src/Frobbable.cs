/*
 * Keeps a record of its layer and collider shape and applies it to the game object, adding a box,
 * sphere or capsule trigger the first time that shape is set and reusing it on later calls. Its
 * interaction properties are fixed values, apart from the machine reference, which comes from the
 * attached streamed data.
 */
using UnityEngine;

public class Frobbable : MonoBehaviour, IInteractable
{
	[System.NonSerialized]
	public StreamableData streamData;

	[System.NonSerialized]
	public GenericMachineInstanceRef lookup;

	public int currentLayer;
	public Vector3 currentCenter;
	public Vector3 currentSize;
	public float currentRadius;
	public float currentHeight;
	public int currentDirection;
	public BoxCollider boxCollider;
	public SphereCollider sphereCollider;
	public CapsuleCollider capsuleCollider;

	public void SetLayer(int newLayer)
	{
		currentLayer = newLayer;
		gameObject.layer = currentLayer;
	}

	/// <summary>
	/// Each overload records its inputs and then writes them to its own collider type only, so
	/// setting one shape leaves any collider of another shape on the object untouched.
	/// </summary>
	public void SetSettings(in Vector3 center, in Vector3 size)
	{
		currentCenter = center;
		currentSize = size;

		if (boxCollider == null)
		{
			boxCollider = gameObject.AddComponent<BoxCollider>();
		}

		boxCollider.isTrigger = true;
		boxCollider.center = center;
		boxCollider.size = size;
	}

	public void SetSettings(in Vector3 center, in float radius)
	{
		currentCenter = center;
		currentRadius = radius;

		if (sphereCollider == null)
		{
			sphereCollider = gameObject.AddComponent<SphereCollider>();
		}

		sphereCollider.isTrigger = true;
		sphereCollider.center = center;
		sphereCollider.radius = radius;
	}

	public void SetSettings(in Vector3 center, in float radius, in float height, in int direction)
	{
		currentCenter = center;
		currentRadius = radius;
		currentHeight = height;
		currentDirection = direction;

		if (capsuleCollider == null)
		{
			capsuleCollider = gameObject.AddComponent<CapsuleCollider>();
		}

		capsuleCollider.isTrigger = true;
		capsuleCollider.center = center;
		capsuleCollider.radius = radius;
		capsuleCollider.height = height;
		capsuleCollider.direction = direction;
		// Only the capsule overload re-enables its collider, so a capsule disabled elsewhere
		// becomes active again when it is reconfigured.
		capsuleCollider.enabled = true;
	}

	/// <summary>
	/// Falls back to GenericMachineInstanceRef.Null when no streamData is attached or its reference
	/// is null, so callers never receive a null here.
	/// </summary>
	public GenericMachineInstanceRef myMachineRef => streamData?._instanceRef ?? GenericMachineInstanceRef.Null;

	public string interactButtonPromptOverride => "";
	public bool interactable => true;
	public bool showHudPrompt => false;

	public void Interact()
	{

	}

	Transform IInteractable.transform => transform;
}
