/*
 * Shot payload whose client handling reacts only to player hits: hitData must parse as a player
 * net id, and that player's display receives the whole shot.
 */
using System;
using System.Runtime.CompilerServices;
using Rewired;
using UnityEngine;

[Serializable]
public partial class ShootInfo : NetworkActionInfo
{
	public ShootInfo.EHitType hitType;

	public Vector3 origin;

	public Vector3 target;

	public Vector3 hitNormal;

	public string hitData;

	public Vector3 objectHitPosition;

	public uint shooterNetId;

	public MultiplayerGameState.GameRuntimeState updatedRuntimeState;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void ProcessOnClient()
	{
		// Non-player hits, and hitData that fails to parse as an unsigned integer, are ignored.
		if (hitType != EHitType.Player || !uint.TryParse(hitData, out uint hitNetId))
		{
			return;
		}
		NetworkedPlayer hitPlayer = NetworkLibrary.GetPlayer(hitNetId);
		if (hitPlayer != null && hitPlayer.display != null)
		{
			hitPlayer.display.OnHitByAShot(this);
		}
	}

	public enum EHitType : ushort
	{
		NoHit,
		DefaultHit,
		Player,
		Voxel,
		Water,
		GameplayObject
	}
}
