/*
 * Asset base class that carries an integer UniqueId, which other code uses to look assets up.
 */
using UnityEngine;

public class UniqueIdScriptableObject : ScriptableObject
{
	public int UniqueId;
}
