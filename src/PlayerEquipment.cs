/*
 * Drives the player's tools each frame. Equip and Unequip keep the equipped list in step with each
 * tool's item and animator, Select moves the single selected item with deselect and select
 * callbacks, and TryMine starts a timed pickaxe swing that Update advances to its impact and its
 * end. Mining power can be raised to the pickaxe's stats or reset to the base values, and the
 * headlamp and vehicle calls forward to those tools.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class PlayerEquipment : MonoBehaviour
{
    public HCD hcd;
    public RailRunner railRunner;
    public Flashlight flashlight;
    public Headlamp headlamp;
    public Pickaxe pickaxe;
    public PersonalVehicle personalVehicle;

    public List<EquippableResourceInfo> equipped = new List<EquippableResourceInfo>();
    public EquippableResourceInfo selected;

    public bool lightMode;
    /// <summary>
    /// Shared Ref wrappers, so other holders of the same Ref object see flag changes.
    /// </summary>
    public Ref<bool> headlampEnabled = new Ref<bool>();
    public Ref<bool> flashlightEnabled = new Ref<bool>();
    public Ref<bool> doNotUnequipFlashlight = new Ref<bool>();

    /// <summary>
    /// Base values that ResetPickaxePower restores; digPower and miningTier are the live ones.
    /// </summary>
    public int baseDigPower = 1;
    public int baseMiningTier = 1;
    public int digPower = 1;
    public int miningTier = 1;
    public bool isMiningOreDimmed;

    /// <summary>
    /// Impact lands 0.3s into a 0.6s swing; swingTime counts up from TryMine.
    /// </summary>
    public float swingDuration = 0.6f;
    public float swingImpactTime = 0.3f;
    public float swingTime;
    public bool swingImpacted;
    public bool isMiningSwinging;

    public void Update()
    {
        // Loops over a copy, so OnUpdate callbacks may equip or unequip without breaking the loop.
        foreach (EquippableResourceInfo info in equipped.ToArray())
        {
            info.OnUpdate(info == selected);
        }

        if (laserGun != null && laserGun.info != null)
        {
            // The laser gun copies its equipped flag from its info each frame and updates even
            // when unequipped.
            laserGun.isEquipped = laserGun.info.isEquipped;
            laserGun.OnUpdate(laserGun.info == selected);
        }

        if (pickaxe != null && pickaxe.info != null && pickaxe.info.isEquipped)
        {
            pickaxe.OnUpdate(pickaxe.info == selected);
        }

        if (isMiningSwinging)
        {
            swingTime += Time.deltaTime;
            // swingImpacted makes the impact fire once: with 0.2s frames it fires at 0.4s and the
            // swing ends at 0.6s.
            if (!swingImpacted && swingTime >= swingImpactTime)
            {
                swingImpacted = true;
                pickaxe.OnImpact();
            }
            if (swingTime >= swingDuration)
            {
                isMiningSwinging = false;
            }
        }
    }

    public void Equip(EquippableResourceInfo info)
    {
        // Equipping an item that is already in the list does nothing, so no callback runs twice.
        if (!equipped.Contains(info))
        {
            equipped.Add(info);
            Equipment tool = ToolFor(info);
            if (tool != null)
            {
                tool.item = tool.gameObject;
                // Hand and item animator both point at the animator found on the tool or its
                // parents.
                info.handAnimator = info.itemAnimator = tool.GetComponentInParent<Animator>();
            }
            info.Equip();
        }
    }

    public void Unequip(EquippableResourceInfo info)
    {
        // Deselects before removal so that OnDeselect runs before Unequip.
        if (selected == info)
        {
            Select(null);
        }
        // Cleanup runs only if the item was actually in the list.
        if (equipped.Remove(info))
        {
            info.Unequip();
            Equipment tool = ToolFor(info);
            if (tool != null)
            {
                tool.item = null;
            }
        }
    }

    Equipment ToolFor(EquippableResourceInfo info)
    {
        // Checked in this order and the first match wins; the headlamp is not in the set.
        foreach (Equipment tool in new Equipment[] { hcd, railRunner, flashlight, pickaxe, personalVehicle, laserGun })
        {
            if (tool != null && tool.info == info)
            {
                return tool;
            }
        }
        return null;
    }

    public void Select(EquippableResourceInfo info)
    {
        // Reselecting the same item, including null twice, fires no callbacks.
        if (selected == info)
        {
            return;
        }
        selected?.OnDeselect();
        selected = info;
        selected?.OnSelect();
    }

    public void TryMine()
    {
        // Ignored mid-swing, so a swing can't restart before its end; with no pickaxe nothing
        // starts.
        if (isMiningSwinging || pickaxe == null)
        {
            return;
        }
        isMiningSwinging = true;
        swingImpacted = false;
        swingTime = 0f;
        pickaxe.OnSwing();
    }

    public void ModifyPickaxePower()
    {
        // Applies only when the pickaxe's info is a PickaxeInfo; the tier is taken from its
        // machineTier.
        if (pickaxe != null && pickaxe.info is PickaxeInfo pickaxeInfo)
        {
            digPower = pickaxeInfo.digPower;
            miningTier = pickaxeInfo.machineTier;
        }
    }

    public void ResetPickaxePower()
    {
        digPower = baseDigPower;
        miningTier = baseMiningTier;
    }

    public void DimMiningOre()
    {
        isMiningOreDimmed = true;
    }

    public void UnDimMiningOre()
    {
        isMiningOreDimmed = false;
    }

    public void ToggleHeadlamp()
    {
        // Flips the shared flag first, then switches the lamp to match it.
        headlampEnabled.t = !headlampEnabled.t;
        if (headlampEnabled.t)
        {
            headlamp.TurnOn();
        }
        else
        {
            headlamp.TurnOff();
        }
    }

    public void PersonalVehicleEquip(bool enable)
    {
        if (enable)
        {
            personalVehicle.OnEquip();
        }
        else
        {
            personalVehicle.OnUnequip();
        }
    }

    public void PersonalVehicleUpdate(bool isSelected, bool isEquipped)
    {
        // Unequipped vehicles get no update call, whatever isSelected is.
        if (isEquipped)
        {
            personalVehicle.OnUpdate(isSelected);
        }
    }
}
