/*
 * Implements the platform layer on Steam. It covers client start-up, per-frame callback pumping,
 * conversion between Steam ids and strings, peer-to-peer sending of encoded save data, and
 * achievements. Each save sender encodes the save string again with LOADER_EncodeDecode, converts
 * it to UTF-8 bytes and sends a reliable packet. SendOnDelay waits, then sends the bytes the
 * receiver reports as remaining in a RemainingSaveMessage packet.
 */
using Steamworks;
using Steamworks.Data;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using NetworkManager = Mirror.NetworkManager;

public partial class SteamPlatform : PlatformMgr {

    public LobbyConnector CreateLobbyConnector() {
        // The connector is added to this same GameObject, and the hide flags then apply to that
        // whole object.
        SteamLobbyConnector steamLobbyConnector = gameObject.AddComponent<SteamLobbyConnector>();

        steamLobbyConnector.gameObject.hideFlags = HideFlags.NotEditable | HideFlags.DontSaveInBuild | HideFlags.DontSaveInEditor;

        return steamLobbyConnector;
    }

    public void Update() {
        if(SteamClient.IsValid) {
            SteamClient.RunCallbacks();
        }
    }

    public bool IsClientValid() {
        return SteamClient.IsValid;
    }

    public string ClientIdToString() {
        if(!IsClientValid()) {
            // This string round-trips, because ClientIdFromString maps it back to a default id.
            // Any other text must parse as an unsigned 64-bit number, or ulong.Parse throws.
            return "_INVALIDSTEAMID";
        }
        return SteamClient.SteamId.ToString();
    }

    public PlatformUserId ClientIdFromString(string s) {
        if(s == "_INVALIDSTEAMID") {
            return default;
        }

        return new PlatformUserId(
            new SteamId { Value = ulong.Parse(s) }
        );
    }

    public PlatformUserId LocalPlayerId() {
        if (!IsClientValid()) {
            return default;
        }

        return new PlatformUserId(SteamClient.SteamId);
    }

    public void HandleMessageFromSteam(SteamId sender, byte[] data) {
    }

    public bool SendFile(string saveString, PlatformUserId target) {

        LOADER_EncodeDecode loader = new() {
            save_string = saveString
        };

        LOADER_EncodeDecode.EncodeRoomData(ref loader);

        byte[] data = Encoding.UTF8.GetBytes(loader.save_string);

        return SteamNetworking.SendP2PPacket(target.steamId, data, -1, 0, P2PSend.Reliable);
    }
    public bool SendPartialData(string saveString, int MAX_MESSAGE_LENGTH, int i, int numMessages, PlatformUserId target) {
        LOADER_EncodeDecode loader = new() {
            save_string = saveString
        };
        LOADER_EncodeDecode.EncodeRoomData(ref loader);

        byte[] data = Encoding.UTF8.GetBytes(loader.save_string);

        Debug.Log(
            "saveString: total: " + loader.save_string.Length
        );
        Debug.Log(
            "saveString: sent: " + (i + 1) * MAX_MESSAGE_LENGTH
        );
        Debug.Log(
            "saveString: left: "
            + (loader.save_string.Length - ((i + 1) * MAX_MESSAGE_LENGTH))
        );

        print(i + "/" + numMessages);

        // Chunk i covers bytes i*MAX up to (i+1)*MAX, capped at the data length: with MAX 1000 and
        // 2500 bytes, i = 2 sends bytes 2000 to 2499. The logged counts above are characters,
        // which can be fewer than the UTF-8 bytes.
        return SteamNetworking.SendP2PPacket(
            target.steamId,
            data[((i) * MAX_MESSAGE_LENGTH)..Mathf.Min((i + 1) * MAX_MESSAGE_LENGTH, data.Length)],
            -1,
            0,
            P2PSend.Reliable
        );
    }

    /// <summary>
    /// Run with StartCoroutine; after sec seconds it sends the remaining part of the chunk.
    /// </summary>
    public IEnumerator SendOnDelay(float sec, string saveString, int MAX_MESSAGE_LENGTH, int i, int numMessages, PlatformUserId target) {
        yield return new WaitForSeconds(sec);
        print("SteamPlatform.SendOnDelay");
        // Send remaining data, then assemble it on the Client.
        SendRemainingData(saveString, MAX_MESSAGE_LENGTH, i, numMessages, target);
    }

    public void SendRemainingData(string saveString, int MAX_MESSAGE_LENGTH, int i, int numMessages, PlatformUserId target) {
        LOADER_EncodeDecode loader = new() {
            save_string = saveString
        };
        LOADER_EncodeDecode.EncodeRoomData(ref loader);

        // Reads the next waiting P2P packet as the receiver's RemainingSaveMessage; Value throws
        // if no packet is waiting.
        RemainingSaveMessage msg = MessageBase.ReadBytesTo<RemainingSaveMessage>(SteamNetworking.ReadP2PPacket().Value.Data);

        print("sending remaining " + msg.remaining + ": " + (MAX_MESSAGE_LENGTH - msg.remaining) + ".." + (MAX_MESSAGE_LENGTH));

        byte[] remainingBuffer = Encoding.UTF8.GetBytes(loader.save_string);

        // A remaining count outside 0..MAX, or a source range past the end of the data, sends
        // nothing.
        if (msg.remaining < 0 || msg.remaining > MAX_MESSAGE_LENGTH) {
            return;
        }

        // The missing bytes are the tail of chunk i-1. With MAX 1000, i = 3 and remaining 300, the
        // source starts at 2000 + 700 = 2700, and bytes 2700 to 2999 land in partial[700..999].
        // The packet is always MAX bytes long, with its front left zero.
        int sourceStart = (MAX_MESSAGE_LENGTH * (i - 1)) + (MAX_MESSAGE_LENGTH - msg.remaining);
        if (sourceStart < 0 || sourceStart + msg.remaining > remainingBuffer.Length) {
            return;
        }

        // Let partial datas be calculated as an array.

        byte[] partial = new byte[MAX_MESSAGE_LENGTH];

        for(int x = 0; x < msg.remaining; x++) {

            partial[(MAX_MESSAGE_LENGTH - msg.remaining) + x] = remainingBuffer[
                ((MAX_MESSAGE_LENGTH * (i - 1)) + (MAX_MESSAGE_LENGTH - msg.remaining))
                + x
            ];

        }

        SteamNetworking.SendP2PPacket(
            target.steamId,
            partial,
            -1,
            0,
            P2PSend.Reliable
        );
    }

    public void OpenWebOverlay(string url) {
        SteamFriends.OpenWebOverlay(url);
    }
    public void SetAchievement(string id) {
        new Achievement(id).Trigger();
        SteamUserStats.StoreStats();
    }

    public void SetPartialAchievement(string id, int amount, int target) {
        // Progress accumulates in a stat named id plus "_partial": with 3 stored, amount 2 and
        // target 5, the stat becomes 5 and the achievement triggers.
        int cur = SteamUserStats.GetStatInt(id + "_partial") + amount;
        SteamUserStats.SetStat(id + "_partial", cur);
        if (cur >= target) new Achievement(id).Trigger();
        SteamUserStats.StoreStats();
    }

    public bool InitWouldBlock() {
        return SteamAPI.InitSafe();
    }

    public void FinishInit() {
        // A client that is already valid returns at once, so calling again does nothing.
        if(SteamClient.IsValid) {
            return;
        }

        // placeholder: the game's Steam app id
        const uint steamAppId = 0;

        try {
            SteamClient.Init(steamAppId, true);
        }
        catch(System.Exception e) {
            // A thrown init error is reported and rethrown; a client still invalid afterwards is
            // reported with the extra true argument and raises its own exception.
            TechInitMgr.InitFailedAction(TechInitMgr.InitFailedReason.Steam);

            throw e;
        }

        if(!SteamClient.IsValid) {

            TechInitMgr.InitFailedAction(TechInitMgr.InitFailedReason.Steam, true);

            throw new System.Exception("SteamworksPlatformClient: Failed to initialize Steam!");
        }

        // One specific account name turns on local multiplayer and marks the game server as
        // dedicated.
        if (SteamClient.Name == "ExampleTester") {
            Game.isLocalMultiplayer = true;

            SteamGameServer.SetDedicatedServer(true);
        }
    }

    public bool HasMultiplayerPermission() {
        //Not sure how to check this, it's either allowed or banned in Steam.
        return true;
    }

    public void AskForMultiplayerPermission() {
        //Nothing to do, applications need not ask for permission on this platform.
    }
}
