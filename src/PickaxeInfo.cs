/*
 * Pickaxe item asset: pressing or holding tries to mine, equipping raises the pickaxe power and
 * unequipping resets it. Selecting undims ore and deselecting dims it. Each update compares the
 * equipment's swing state with the stored isSwinging, so animation triggers fire only when the
 * swing starts or ends.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

[CreateAssetMenu(fileName = "EquippableResourceInfo_Pickaxe", menuName = "Resources/Equippable/Equippable Resource Info (Pickaxe)")]
public class PickaxeInfo : EquippableResourceInfo
{
	public int digPower;

	[Tooltip("Used for equivalent ore mining tier to Drills")]
	public int machineTier;

	/// <summary>
	/// Last swing state seen by OnUpdate, kept so that the start and end triggers fire once per
	/// change and not on every frame.
	/// </summary>
	public bool isSwinging;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnHold()
	{
		Player.instance.equipment.TryMine();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnPress()
	{
		Player.instance.equipment.TryMine();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnEquip()
	{
		// OnUnequip calls ResetPickaxePower to undo this change.
		Player.instance.equipment.ModifyPickaxePower();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnUnequip()
	{
		Player.instance.equipment.ResetPickaxePower();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnSelect()
	{
		Player.instance.equipment.UnDimMiningOre();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnDeselect()
	{
		Player.instance.equipment.DimMiningOre();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnUpdate(bool isSelected)
	{
		// On the rising edge both the hand and item animators get "mine". On the falling edge they
		// get "mine_end". A swing lasting three frames therefore fires "mine" once on its first
		// frame and "mine_end" once when it stops.
		if (Player.instance.equipment.isMiningSwinging && !isSwinging)
		{
			isSwinging = true;
			base.handAnimator.SetTrigger("mine");
			base.itemAnimator.SetTrigger("mine");
		}
		else if (!Player.instance.equipment.isMiningSwinging && isSwinging)
		{
			isSwinging = false;
			base.handAnimator.SetTrigger("mine_end");
			base.itemAnimator.SetTrigger("mine_end");
		}
	}
}
