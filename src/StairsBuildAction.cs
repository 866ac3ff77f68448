/*
 * Host-side handling for a stairs build, passing its info and the sender to the shared
 * Host_BuildAndCharge and returning that result unchanged.
 */
using System.Runtime.CompilerServices;
using Mirror;
using UnityEngine;
using UnityEngine.Serialization;

public class StairsBuildAction : BuildMachineAction
{
	public StairsBuildInfo info;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override NetworkActionInfo GetInfo()
	{
		return info;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override bool ProcessOnHost(NetworkConnectionToClient sender)
	{
		return Host_BuildAndCharge(info, sender);
	}
}
