/*
 * Fires the Push animator trigger when the object has an Animator.
 */
using UnityEngine;

public class InventoryGridUI : MonoBehaviour
{
	public void DoPushAnimation()
	{
		Animator animator = GetComponent<Animator>();
		if (animator != null)
			animator.SetTrigger("Push");
	}
}
