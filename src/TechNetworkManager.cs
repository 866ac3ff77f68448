using Mirror;
using UnityEngine;

/// <summary>
/// Network manager whose overrides only pass through to Mirror's base behaviour.
/// </summary>
public class TechNetworkManager : NetworkManager
{
    public GameObject customTransportPrefab;

    public override void Awake() => base.Awake();

    public override void OnServerAddPlayer(NetworkConnection conn) => base.OnServerAddPlayer(conn);
}
