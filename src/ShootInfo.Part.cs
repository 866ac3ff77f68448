using System;

public partial class ShootInfo
{
	public uint ShooterPlayer => shooterNetId;

	public uint HitPlayerNetId => hitType == EHitType.Player && uint.TryParse(hitData, out uint hitNetId) ? hitNetId : 0;

	public bool HitPlayerHit => HitPlayerNetId != 0;

	public byte HitPlayerShield
	{
		get
		{
			if (updatedRuntimeState.Players == null)
				return 0;
			int index = Array.FindIndex(updatedRuntimeState.Players, p => p.PlayerNetId == HitPlayerNetId);
			return index >= 0 ? updatedRuntimeState.Players[index].Shield : (byte)0;
		}
	}
}
