/*
 * Equippable flashlight item that passes hold, press and per-frame updates to the flashlight on
 * the local player's equipment, which it looks up again on every call. Equipping and unequipping
 * only change the equipment's light mode.
 */
using System.Runtime.CompilerServices;

public class FlashlightInfo : EquippableResourceInfo
{
	public Flashlight flashlight
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return Player.instance.equipment.flashlight;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnHold()
	{
		flashlight.OnHold();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnPress()
	{
		flashlight.OnPress();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnEquip()
	{
		// Equipping takes the light mode from flashlightEnabled.
		Player.instance.equipment.lightMode = Player.instance.equipment.flashlightEnabled.t;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnUnequip()
	{
		// Unequipping takes it from headlampEnabled, the reverse of HeadlampInfo, so the two items
		// pass the light mode back and forth.
		Player.instance.equipment.lightMode = Player.instance.equipment.headlampEnabled.t;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnUpdate(bool isSelected)
	{
		flashlight.OnUpdate(isSelected);
	}
}
