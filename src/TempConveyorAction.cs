/*
 * On the host, sets the temporary conveyor's ownerID to the sender's display name, replacing any
 * sent value, and always accepts.
 */
using System;
using System.Runtime.CompilerServices;
using Mirror;
using UnityEngine;

[Serializable]
public class TempConveyorAction : NetworkAction
{
	public TempConveyorInfo info;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override NetworkActionInfo GetInfo()
	{
		return info;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override bool ProcessOnHost(NetworkConnectionToClient sender)
	{
		info.ownerID = sender.GetDisplayName();
		return true;
	}
}
