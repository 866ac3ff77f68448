using System.Runtime.CompilerServices;

/// <summary>
/// Passive while the lock item is active, so it can keep working when not in hand. Equip, press and
/// hold all activate it.
/// </summary>
public class RailRunnerInfo : EquippableResourceInfo
{
	public override bool isPassiveEquipment
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return railRunner.lockItem.isItemActive;
		}
	}

	public RailRunner railRunner
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return PlayerGlobalHook.Singleton.railRunner;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnEquip()
	{
		railRunner.lockItem.ActivateItem();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnHold()
	{
		railRunner.lockItem.ActivateItem();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnPress()
	{
		railRunner.lockItem.ActivateItem();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnUnequip()
	{
		railRunner.lockItem.DeactivateItem();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnUpdate(bool isSelected)
	{
		// Actions run only while the item is both equipped and selected.
		railRunner.lockItem.UpdateActions(base.isEquipped && isSelected);
	}
}
