using UnityEngine;

public partial class ShootInfo
{
	public Vector3[] targets;

	public int hitCount;

	public int balloonIndex;

	public bool hit => hitType != EHitType.NoHit;

	public bool hitAsteroid => hitType == EHitType.GameplayObject;

	public bool hitPlayer => hitType == EHitType.Player;

	public bool hitFoxhole => false;

	public bool hitWormhole => false;

	public bool hitSomething => hitType == EHitType.Voxel || hitType == EHitType.DefaultHit;

	public bool hitWater => hitType == EHitType.Water;
}
