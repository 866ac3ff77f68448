/*
 * Payload holding a hit position and amount. FindDestructible scans every DestructibleData in the
 * scene and returns the first within HIT_RANGE; the host action and ProcessOnClient both destroy
 * that match.
 */
using System;
using UnityEngine;

[Serializable]
public class HitDestructibleInfo : NetworkActionInfo
{
    public const float HIT_RANGE = 1f;

    public Vector3 position;
    public int amount = 1;

    public override void ProcessOnClient()
    {
        DestructibleData destructible = FindDestructible();
        if (destructible != null)
            Destroy(destructible);
        // The action is marked processed even when nothing was found.
        ActionProcessed = true;
    }

    public DestructibleData FindDestructible()
    {
        foreach (DestructibleData destructible in UnityEngine.Object.FindObjectsOfType<DestructibleData>())
        {
            // Squared distances are compared to avoid a square root. When several are in range,
            // the first one the scan yields wins.
            if ((destructible.transform.position - position).sqrMagnitude <= HIT_RANGE * HIT_RANGE)
                return destructible;
        }
        return null;
    }

    public void Destroy(DestructibleData destructible)
    {
        UnityEngine.Object.Destroy(destructible.gameObject);
    }

    public override string ToString()
    {
        return $"{nameof(position)}: {position}, {nameof(amount)}: {amount}";
    }
}
