/*
 * Equipment subclass whose per-update hook just runs the base update.
 */
using UnityEngine;

public class PersonalVehicle : Equipment
{
    public override void OnUpdate()
    {
        base.OnUpdate();
    }
}
