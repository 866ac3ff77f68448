/*
 * Equippable item whose five input and lifecycle callbacks all pass straight through to the HCD on
 * the local player's equipment. The item itself stores only a narrative speaker value.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class HCDInfo : EquippableResourceInfo
{
	public NarrativeEntryData.Speaker speaker;

	public HCD hcd
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			// Read through Player.instance on every call, so a player instance must exist whenever
			// any callback runs.
			return Player.instance.equipment.hcd;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnHold()
	{
		hcd.OnHold();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnPress()
	{
		hcd.OnPress();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnEquip()
	{
		hcd.OnEquip();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnUnequip()
	{
		hcd.OnUnequip();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnUpdate(bool isSelected)
	{
		hcd.OnUpdate(isSelected);
	}
}
