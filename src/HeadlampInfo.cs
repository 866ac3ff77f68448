using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// Pressing toggles the headlamp and plays a confirm sound. Holding and update do nothing.
/// </summary>
public class HeadlampInfo : EquippableResourceInfo
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnHold()
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnPress()
	{
		Player.mainPlayer.ToggleHeadlamp();
		UISoundPlayer.instance.Play(UISoundPlayer.instance.confirmClip);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnEquip()
	{
		// While the headlamp is equipped, doNotUnequipFlashlight is set. Unequipping clears it.
		Player.mainPlayer.lightMode = Player.mainPlayer.headlampEnabled.t;
		Player.mainPlayer.doNotUnequipFlashlight.t = true;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnUnequip()
	{
		Player.mainPlayer.lightMode = Player.mainPlayer.flashlightEnabled.t;
		Player.mainPlayer.doNotUnequipFlashlight.t = false;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnUpdate(bool isSelected)
	{
	}
}
