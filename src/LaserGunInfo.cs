/*
 * Equippable laser tool with two modes: gun and ping. The serialized structs hold the tuning for
 * each mode, the FMOD audio events and the hit effects. The item's callbacks drive the shared
 * LaserGun component on the player's equipment. The gun's gunModeEnabled flag decides whether
 * pressing shoots or pings, and OnUpdate flips that flag when the CycleInventory button is
 * pressed. ProcessSpecialInput cycles tools on Reload outside Build mode.
 */
using System;
using System.Runtime.CompilerServices;
using FMODUnity;
using Rewired;
using UnityEngine;

public class LaserGunInfo : EquippableResourceInfo
{
	[Serializable]
	public struct LaserGunSettings
	{
		[Tooltip("How far do the shots reach")]
		public float rayDistance;

		[Tooltip("Cooldown between shots")]
		public float cooldown;

		[Tooltip("How long to lock the gun for when getting shot by another player")]
		public float lockDuration;

		[Tooltip("How long should the player be invincible after leaving gun lockout")]
		public float invincibilityDuration;

		[Tooltip("How far to draw a shot line trace that didn't hit anything")]
		public float lineTraceNoHitDistance;

		[Header("Visuals")]
		[Tooltip("Will be shown for each shot")]
		public LineRenderer lineTracePrefab;

		[Tooltip("Alpha curve to apply to the shot's line renderer")]
		public AnimationCurve lineTraceAlphaCurve;

		[Tooltip("Intensity curve to apply to the shot's line renderer")]
		public AnimationCurve lineTraceIntensityCurve;

		[Tooltip("Range curve to apply to the shot's line of lights")]
		public AnimationCurve lineLightRangeCurve;

		[Tooltip("Intensity curve to apply to the shot's line of lights")]
		public AnimationCurve lineLightIntensityCurve;

		[Tooltip("Miss Alpha curve to apply to the shot's line renderer")]
		public AnimationCurve lineTraceAlphaCurveMiss;

		[Tooltip("Miss Intensity curve to apply to the shot's line renderer")]
		public AnimationCurve lineTraceIntensityCurveMiss;

		[Tooltip("Miss Range curve to apply to the shot's line of lights")]
		public AnimationCurve lineLightRangeCurveMiss;

		[Tooltip("Miss Intensity curve to apply to the shot's line of lights")]
		public AnimationCurve lineLightIntensityCurveMiss;

		[Tooltip("How long, in seconds, will the shot's visual indication stay on screen")]
		public float timeToLeaveShotOnScreen;

		[Tooltip("Will be spawned when hitting an object (plant, machine, etc.).\nSpawned facing back (looking at the origin)")]
		public HitVFX vfxHitObject;

		[Tooltip("Will be spawned when hitting a voxel.\nSpawned facing back (looking at the origin)")]
		public HitVFX vfxHitVoxel;

		[Tooltip("Will be spawned when hitting a player.\nSpawned facing back (looking at the origin)")]
		public HitVFX vfxHitPlayer;

		[Tooltip("Will be spawned when hitting water.\nSpawned facing back (looking at the origin)")]
		public HitVFX vfxHitWater;

		[Header("On Hit")]
		[Tooltip("Screen shake intensity when a player was hit")]
		public float ownHitScreenShakeIntensity;

		public float ownHitPostProcessDuration;

		public AnimationCurve ownHitAnimationCurve;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public HitVFX GetHitVFXForShot(ShootInfo shotInfo)
		{
			if (shotInfo.hit)
			{
				if (shotInfo.hitAsteroid)
				{
					return vfxHitObject;
				}
				if (shotInfo.hitPlayer || shotInfo.hitFoxhole || shotInfo.hitWormhole)
				{
					return vfxHitPlayer;
				}
				if (shotInfo.hitSomething)
				{
					return vfxHitVoxel;
				}
				if (shotInfo.hitWater)
				{
					return vfxHitWater;
				}
			}
			// A miss, or a hit with none of the flags set, returns a default HitVFX with a null
			// Prefab and a ForwardPush of 0, so callers must handle an empty effect.
			return default(HitVFX);
		}
	}

	[Serializable]
	public struct AudioSettings
	{
		[Tooltip("The laser tool is equipped")]
		public EventReference Equip;

		[Tooltip("The player switches between laser tool modes (Gun, Ping, etc.)")]
		public EventReference ModeToggle;

		[Header("Cooldown")]
		[Tooltip("Gun coming off cooldown")]
		public EventReference CooldownEnded;

		[Tooltip("Player tries to fire but the gun is on cooldown")]
		public EventReference CooldownDryFire;

		[Header("Locked")]
		[Tooltip("Player gun got locked")]
		public EventReference GunLockStarted;

		[Tooltip("Player gun unlocked")]
		public EventReference GunLockEnded;

		[Tooltip("Player tries to fire but the gun is locked")]
		public EventReference LockedDryFire;

		[Header("Shooting")]
		[Tooltip("Laser shot - spatialised to the gun")]
		public EventReference Shoot;

		[Tooltip("Player is hit by an enemy - only for local players, not spatialised")]
		public EventReference HitByEnemy;

		[Header("Hits")]
		[Tooltip("When the shot didn't hit anything")]
		public EventReference Miss;

		[Tooltip("Shot was a successful hit - this means different things depending on the game being played.\nCould be an enemy player or an asteroid.\nNOT spatialised.")]
		public EventReference HitSuccess;

		[Tooltip("Shot hit another player - enemy or teammate.\nSpatialised to the point of impact.")]
		public EventReference HitPlayer;

		[Tooltip("Shot hit an asteroid.\nSpatialised to the point of impact.")]
		public EventReference HitAsteroid;

		[Tooltip("Shot hit water.\nSpatialised to the point of impact.")]
		public EventReference HitWater;

		[Tooltip("Shot hit a voxel (ground, ore).\nSpatialised to the point of impact.")]
		public EventReference HitVoxel;

		[Tooltip("Catch-all when none of the other hit sounds above are a match.\nSpatialised to the point of impact.")]
		public EventReference HitOther;
	}

	[Serializable]
	public struct HitVFX
	{
		[Tooltip("Particle System prefab to spawn")]
		public PoolableParticleSystem Prefab;

		[Tooltip("How much to push the hit VFX forward (IN towards the hit)")]
		public float ForwardPush;
	}

	[Serializable]
	public struct LaserPingSettings
	{
		[Tooltip("Duration the Ping object will remain on screen")]
		public float timeToLeavePingOnScreen;

		[Tooltip("Ping VFX prefab")]
		public InWorldPing pingIndicatorVFX;

		public BakedBezierCurvePingSimulator pingLaserVFX;

		[Tooltip("Max Number of pings allowed in world at a time per player")]
		public int maxNumberOfPingsPerPlayer;

		[Tooltip("Leave at 0 for infinite raycast (unity default)")]
		public float maxRaycastDistance;
	}

	[Header("Gun Mode Settings")]
	public LaserGunSettings gunModeSettings;

	public LaserPingSettings pingModeSettings;

	[Header("Audio ")]
	public AudioSettings audio;

	/// <summary>
	/// Static, and read through Player.instance on every access, so it needs a player instance.
	/// </summary>
	public static LaserGun LaserGun
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return Player.instance.equipment.laserGun;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnPress()
	{
		// OnHold repeats this same branch, so holding the button keeps calling TryShoot or TryPing
		// for as long as it is held.
		if (LaserGun.gunModeEnabled)
		{
			LaserGun.TryShoot();
		}
		else
		{
			LaserGun.TryPing();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnHold()
	{
		if (LaserGun.gunModeEnabled)
		{
			LaserGun.TryShoot();
		}
		else
		{
			LaserGun.TryPing();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnRelease()
	{
		LaserGun.OnRelease();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnEquip()
	{
		EventReference equip = audio.Equip;
		// The equip sound plays only when an FMOD event is assigned; an unassigned reference is
		// skipped.
		if (!equip.IsNull)
		{
			UISoundPlayer.instance.Play(equip);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnUnequip()
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnUpdate(bool isSelected)
	{
		// Input is handled only while the player context is active.
		if (MenuSystem.isPlayerContext)
		{
			// A left-mouse press together with any button press on Rewired player 0 stops
			// controller vibration.
			if (Input.GetMouseButtonDown(0) && ReInput.players.GetPlayer(0).GetAnyButtonDown())
			{
				ReInput.players.GetPlayer(0).StopVibration();
			}
			if (ReInput.players.GetPlayer(0).GetButtonDown("CycleInventory"))
			{
				// Each CycleInventory press swaps between gun and ping mode and plays the toggle
				// sound if one is assigned.
				LaserGun.gunModeEnabled = !LaserGun.gunModeEnabled;
				EventReference modeToggle = audio.ModeToggle;
				if (!modeToggle.IsNull)
				{
					UISoundPlayer.instance.Play(modeToggle);
				}
			}
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override bool ProcessSpecialInput()
	{
		// Reload cycles tools in any action mode except Build. The scroll direction falls back to
		// its default when it has no value. Returns true only when it acted.
		if (ReInput.players.GetPlayer(0).GetButtonDown("Reload") && GameModeManager.ActionMode != ActionMode.Build)
		{
			LaserGun.CycleTools(GameModeManager.PEditorScrollDirection.GetValueOrDefault());
			return true;
		}
		return false;
	}
}
