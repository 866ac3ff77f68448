/*
 * Equippable headlamp item. Pressing toggles the headlamp and plays the confirm sound. Equipping
 * and unequipping switch the light mode and the doNotUnequipFlashlight flag, while hold and update
 * do nothing.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class HeadlampInfo : EquippableResourceInfo
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnHold()
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnPress()
	{
		Player.instance.equipment.ToggleHeadlamp();
		UISoundPlayer.instance.Play(UISoundPlayer.instance.confirmClip);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnEquip()
	{
		// Equipping takes the light mode from headlampEnabled and raises doNotUnequipFlashlight.
		// OnUnequip undoes both steps, taking the mode from flashlightEnabled instead.
		Player.instance.equipment.lightMode = Player.instance.equipment.headlampEnabled.t;
		Player.instance.equipment.doNotUnequipFlashlight.t = true;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnUnequip()
	{
		Player.instance.equipment.lightMode = Player.instance.equipment.flashlightEnabled.t;
		Player.instance.equipment.doNotUnequipFlashlight.t = false;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnUpdate(bool isSelected)
	{
	}
}
