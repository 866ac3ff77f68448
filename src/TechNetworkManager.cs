using Mirror;
using UnityEngine;

/// <summary>
/// Network manager that records this peer's connection role in NetworkConnector as hosting or joining starts and stops, and brings up the disconnect screen when the game's client drops.
/// </summary>
public class TechNetworkManager : NetworkManager
{
    public GameObject customTransportPrefab;

    public override void Awake() => base.Awake();

    public override void OnServerAddPlayer(NetworkConnection conn)
    {
        base.OnServerAddPlayer(conn);
        int[] firstQuests = GameData.instance.quests.AllContainedSOs.FindAll(quest => quest.PreviousQuest.IsNone).ConvertAll(quest => quest.index).ToArray();
        NetworkLibrary.Host_SendInfoTo(conn, new QuestStatusInfo { questIDs = firstQuests, numStarted = firstQuests.Length });
    }

    public override void OnStartHost() => NetworkConnector.isHost = true;

    public override void OnStopHost() => NetworkConnector.isHost = false;

    public override void OnStartClient()
    {
        NetworkLibrary.RegisterHandlers();
        NetworkConnector.wasHost = NetworkServer.active;
        NetworkConnector.isClient = !NetworkServer.active;
    }

    public override void OnStopClient()
    {
        NetworkConnector.isClient = false;
        DisconnectScreen prefab = System.Array.Find(FindObjectsOfType<DisconnectScreen>(true), screen => !screen.gameObject.activeSelf);
        if (FlowManager.instance.currentScreen == FlowManager.ScreenType.Game && prefab != null)
        {
            Instantiate(prefab, prefab.transform.parent).gameObject.SetActive(true);
        }
    }
}
