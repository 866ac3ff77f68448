/*
 * Shared player state: one world-interaction flag and a naming helper that returns the object's
 * name.
 */
using UnityEngine;

public class PlayerState
{
	public static PlayerState instance = new PlayerState();

	public bool canInteractWithWorld = true;

	public string GetAdjustedName(GameObject target, KnowledgeName.InUIType uiType)
	{
		return target.name;
	}
}
