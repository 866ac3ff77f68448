using System.Runtime.CompilerServices;

/// <summary>
/// Equipping or unequipping toggles the vehicle. Every update passes both the selected state and
/// the equipped state.
/// </summary>
public class PersonalVehicleInfo : EquippableResourceInfo
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnEquip()
	{
		Player.mainPlayer.PersonalVehicleEquip(enable: true);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnHold()
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnPress()
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnUnequip()
	{
		Player.mainPlayer.PersonalVehicleEquip(enable: false);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnUpdate(bool isSelected)
	{
		Player.mainPlayer.PersonalVehicleUpdate(isSelected, base.isEquipped);
	}
}
