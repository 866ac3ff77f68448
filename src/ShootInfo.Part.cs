public partial class ShootInfo
{
	public uint HitPlayerNetId => hitType == EHitType.Player && uint.TryParse(hitData, out uint netId) ? netId : 0;
}
