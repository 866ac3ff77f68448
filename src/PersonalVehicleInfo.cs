/*
 * Equippable personal vehicle item: equipping and unequipping switch the vehicle on and off
 * through the player's equipment, press and hold do nothing, and each update forwards the
 * selection state.
 */
using System.Runtime.CompilerServices;

public class PersonalVehicleInfo : EquippableResourceInfo
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnEquip()
	{
		Player.instance.equipment.PersonalVehicleEquip(enable: true);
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
		Player.instance.equipment.PersonalVehicleEquip(enable: false);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnUpdate(bool isSelected)
	{
		// Sends both whether the item is selected and whether it is equipped, so the equipment can
		// act on either.
		Player.instance.equipment.PersonalVehicleUpdate(isSelected, base.isEquipped);
	}
}
