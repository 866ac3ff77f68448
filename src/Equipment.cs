/*
 * Base component for an equipped item. OnEquip and OnUnequip set the flags, OnUpdate(bool) stores
 * the selection before calling the overridable update, and isActive needs the item both equipped
 * and selected.
 */
using System;
using UnityEngine;

public class Equipment : MonoBehaviour
{
    public EquippableResourceInfo info;
    [NonSerialized]
    public GameObject item;
    public bool isEquipped;
    public bool isSelected;

    public virtual bool isActive { get { return isEquipped && isSelected; } }

    public virtual void Start()
    {
    }

    public virtual void OnEquip()
    {
        isEquipped = true;
    }

    public virtual void OnUnequip()
    {
        isEquipped = false;
        // Unequipping also clears the selection, so isActive drops to false.
        isSelected = false;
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

    public void OnUpdate(bool isSelected)
    {
        this.isSelected = isSelected;
        OnUpdate();
    }

    public virtual void OnUpdate()
    {
    }
}
