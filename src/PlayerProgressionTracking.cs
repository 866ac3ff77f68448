/*
 * Serializable per-player counts keyed by variant; one constructor can copy them from the owner's
 * crafting component.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PlayerProgressionTracking
{
    public Dictionary<int, int> BioprintsByVariant = new Dictionary<int, int>();

    public PlayerProgressionTracking()
    {
    }

    public PlayerProgressionTracking(Component owner, bool loadData)
    {
        PlayerCrafting crafting = owner != null ? owner.GetComponentInChildren<PlayerCrafting>() : null;
        if (loadData && crafting != null && crafting.playerProgress != null)
        {
            // Copied into a new dictionary, so the two trackers don't share one.
            BioprintsByVariant = new Dictionary<int, int>(crafting.playerProgress.BioprintsByVariant);
        }
    }
}
