using System;
using System.Runtime.CompilerServices;
using Mirror;
using UnityEngine;
using UnityEngine.Serialization;

/// <summary>
/// Network action that unlocks one tech.
/// </summary>
[Serializable]
public class UnlockTechAction : NetworkAction
{
	public UnlockTechInfo info;
}
