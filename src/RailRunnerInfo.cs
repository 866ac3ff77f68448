/*
 * Equippable rail runner item that forwards equip, unequip and update to the RailRunner on the
 * player's equipment. Press and hold both re-run its equip call. Whether it counts as passive
 * equipment follows the RailRunner's own equipped state.
 */
using System.Runtime.CompilerServices;

public class RailRunnerInfo : EquippableResourceInfo
{
	public override bool isPassiveEquipment
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			// Follows the RailRunner's state instead of a stored value, so it changes as soon as
			// that component is equipped or unequipped.
			return railRunner.isEquipped;
		}
	}

	public RailRunner railRunner
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return Player.instance.equipment.railRunner;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnEquip()
	{
		railRunner.OnEquip();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnHold()
	{
		// Press and hold call OnEquip again, the same call that equipping makes.
		railRunner.OnEquip();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnPress()
	{
		railRunner.OnEquip();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnUnequip()
	{
		railRunner.OnUnequip();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnUpdate(bool isSelected)
	{
		// The update receives true only when the item is both equipped and selected.
		railRunner.OnUpdate(base.isEquipped && isSelected);
	}
}
