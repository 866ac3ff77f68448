/*
 * Serializable list of ID-carrying ScriptableObjects, plus an index table array that starts empty.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class GameDataGroup<T> where T : UniqueIdScriptableObject
{
	public List<T> AllContainedSOs = new List<T>();
	public T[] _handmadeItemsIndexTable = new T[0];
}
