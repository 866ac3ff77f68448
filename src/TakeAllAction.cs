using System;
using System.Runtime.CompilerServices;
using Mirror;
using UnityEngine;
using UnityEngine.Serialization;

/// <summary>
/// Network action that takes every item from a set of machines.
/// </summary>
[Serializable]
public class TakeAllAction : NetworkAction
{
	public TakeAllInfo info;
}
