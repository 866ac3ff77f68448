using System;
using System.Runtime.CompilerServices;
using Mirror;
using UnityEngine;
using UnityEngine.Serialization;

/// <summary>
/// Network action that unlocks one databank entry.
/// </summary>
[Serializable]
public class UnlockDatabankEntryAction : NetworkAction
{
	public UnlockDatabankEntryInfo info;
}
