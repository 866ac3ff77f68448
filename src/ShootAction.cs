/*
 * Host-side shot handler: it overwrites shooterNetId with the sending connection's net id, so the
 * shooter comes from the connection, and always accepts.
 */
using System.Runtime.CompilerServices;
using Mirror;
using UnityEngine;

public class ShootAction : NetworkAction
{
	public ShootInfo info;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override NetworkActionInfo GetInfo()
	{
		return info;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override bool ProcessOnHost(NetworkConnectionToClient sender)
	{
		info.shooterNetId = sender.identity.netId;
		return true;
	}
}
