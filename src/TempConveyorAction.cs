using System;
using System.Runtime.CompilerServices;
using Mirror;
using UnityEngine;

/// <summary>
/// Network action carrying a conveyor that is still being placed.
/// </summary>
[Serializable]
public class TempConveyorAction : NetworkAction
{
	public TempConveyorInfo info;
}
