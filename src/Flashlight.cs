/*
 * Equipment whose press flips the player's shared flashlight flag and whose OnUpdate shows the
 * spot light only while it is selected and the flag is on.
 */
using UnityEngine;

public class Flashlight : Equipment
{
    public Light spotLight;

    public override void OnPress()
    {
        PlayerEquipment equipment = Player.instance.equipment;
        // The chained assignment flips the flag and copies the same new value into lightMode.
        equipment.lightMode = equipment.flashlightEnabled.t = !equipment.flashlightEnabled.t;
    }

    public override void OnUpdate()
    {
        spotLight.enabled = isSelected && Player.instance.equipment.flashlightEnabled.t;
    }
}
