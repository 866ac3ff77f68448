/*
 * Views derived from a shot result: flags by hit type, the hit player's net id parsed from
 * hitData, and that player's shield.
 */
using System;
using UnityEngine;

public partial class ShootInfo
{
	public uint ShooterPlayer => shooterNetId;

	/// <summary>
	/// 0 means no player was hit, both for non-player hits and for unparsable hitData.
	/// </summary>
	public uint HitPlayerNetId => hitType == EHitType.Player && uint.TryParse(hitData, out uint hitNetId) ? hitNetId : 0;

	public bool HitPlayerHit => HitPlayerNetId != 0;

	public byte HitPlayerShield
	{
		get
		{
			if (updatedRuntimeState.Players == null)
				return 0;
			// Linear search through the players; returns 0 when the list is null or the player is
			// absent.
			int index = Array.FindIndex(updatedRuntimeState.Players, p => p.PlayerNetId == HitPlayerNetId);
			return index >= 0 ? updatedRuntimeState.Players[index].Shield : (byte)0;
		}
	}

	public Vector3[] targets;

	public int hitCount;

	public int balloonIndex;

	public bool hit => hitType != EHitType.NoHit;

	public bool hitAsteroid => hitType == EHitType.GameplayObject;

	public bool hitPlayer => hitType == EHitType.Player;

	/// <summary>
	/// Both of these always return false.
	/// </summary>
	public bool hitFoxhole => false;

	public bool hitWormhole => false;

	public bool hitSomething => hitType == EHitType.Voxel || hitType == EHitType.DefaultHit;

	public bool hitWater => hitType == EHitType.Water;
}
