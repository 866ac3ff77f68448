/*
 * Gives each scene gameplay object whose id is still 0 the next value of a counter that starts at
 * 1. Objects that already have an id are left alone.
 */
using UnityEngine;

public class MultiplayerInstantiation
{
	public static MultiplayerInstantiation Instance = new MultiplayerInstantiation();

	public int nextActorId = 1;

	public void InstantiateAllActors()
	{
		foreach (MultiplayerGameplayObject actor in Object.FindObjectsOfType<MultiplayerGameplayObject>())
		{
			if (actor.uniqueId == 0)
				actor.SetId(nextActorId++);
		}
	}
}
