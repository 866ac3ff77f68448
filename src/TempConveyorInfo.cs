/*
 * Shows another player's temporary conveyor belts on clients: the sender's own client skips the
 * message, and every other client passes ownerID, belt data and the placement flag to the
 * ConveyorBuilder singleton.
 */
using System;
using System.Runtime.CompilerServices;
using FMODUnity;
using FunkySheep.Splines;
using Mirror;
using UnityEngine;
using UnityEngine.Serialization;

[Serializable]
public class TempConveyorInfo : NetworkActionInfo
{
	public ConveyorBuilder.TempBeltData[] beltDatas;

	public bool canBuildHere;

	public string ownerID;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void ProcessOnClient()
	{
		if (NetworkClient.localPlayer != null && NetworkClient.localPlayer.netId == senderNetId)
		{
			return;
		}
		ConveyorBuilder.Singleton.SetTempBelts(ownerID, beltDatas, canBuildHere);
	}
}
