/*
 * Resource data with equip state and input hooks. Equip and Unequip set the flag before calling
 * the matching virtual hook, and every hook does nothing by default.
 */
using System;
using UnityEngine;

public class EquippableResourceInfo : ResourceInfo
{
	/// <summary>
	/// These runtime fields are excluded from serialization.
	/// </summary>
	[NonSerialized]
	public bool isEquipped;

	[NonSerialized]
	public Animator handAnimator;

	[NonSerialized]
	public Animator itemAnimator;

	public virtual bool isPassiveEquipment => false;

	public void Equip()
	{
		isEquipped = true;
		OnEquip();
	}

	public void Unequip()
	{
		isEquipped = false;
		OnUnequip();
	}

	public virtual void OnEquip()
	{
	}

	public virtual void OnUnequip()
	{
	}

	public virtual void OnPress()
	{
	}

	public virtual void OnHold()
	{
	}

	public virtual void OnRelease()
	{
	}

	public virtual void OnSelect()
	{
	}

	public virtual void OnDeselect()
	{
	}

	public virtual void OnUpdate(bool isSelected)
	{
	}

	public virtual bool ProcessSpecialInput()
	{
		return false;
	}
}
