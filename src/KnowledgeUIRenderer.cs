/*
 * Records a target object and stays active only while one is given.
 */
using UnityEngine;

public class KnowledgeUIRenderer : MonoBehaviour
{
	public GameObject shownObject;

	public void ManualInit(GameObject target)
	{
		shownObject = target;
		gameObject.SetActive(target != null);
	}
}
