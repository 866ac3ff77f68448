/*
 * Base trigger volume that reacts only to colliders under a NetworkedPlayer, and tells subclasses
 * through overridable hooks whether that player also has the local Player component.
 */
using UnityEngine;

public class TriggerZone : MonoBehaviour
{
    public void OnTriggerEnter(Collider other)
    {
        if (other.GetComponentInParent<NetworkedPlayer>() != null)
            OnZoneEnter(other.GetComponentInParent<Player>() != null);
    }

    public void OnTriggerExit(Collider other)
    {
        if (other.GetComponentInParent<NetworkedPlayer>() != null)
            OnZoneExit(other.GetComponentInParent<Player>() != null);
    }

    public virtual void OnZoneEnter(bool isLocalPlayer)
    {
    }

    public virtual void OnZoneExit(bool isLocalPlayer)
    {
    }
}
