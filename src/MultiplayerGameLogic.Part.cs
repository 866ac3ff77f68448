/*
 * Base game-mode logic that keeps a roster of player sessions and tallies shot statistics.
 * GetPlayerSessions refreshes the cached _sessions on each call. It drops players who are no
 * longer spawned and appends spawned in-game players of the active game who are not yet listed, so
 * readers should go through it. Shot handling edits PlayerState entries in MultiplayerGameState by
 * reference, stamps the hit target's session with the server timestamp, then calls the
 * mode-specific hooks.
 */
using System;
using System.Collections.Generic;
using Mirror;
using UnityEngine;

public abstract partial class MultiplayerGameLogic
{
  /// <summary>
  /// One roster entry per player. A NexusInstanceId of zero marks a player without a nexus.
  /// </summary>
  public struct PlayerSessionData
  {
    public uint PlayerNetId;
    public uint NexusInstanceId;
    public Type Type;
    public int LastHitTimestamp;
    public byte Shld;
    public byte Hlth;
    public int ShieldRegenerateStartTick;

    public uint PlayerAssigned => PlayerNetId;
    public bool IsNoNexusOwner => NexusInstanceId == 0;
  }

  /// <summary>
  /// Growable array wrapper. DataRef is public so entries can be edited in place, which the copy
  /// returned by the indexer does not allow.
  /// </summary>
  public class PlayerSessions
  {
    public PlayerSessionData[] DataRef = Array.Empty<PlayerSessionData>();

    public int Count => DataRef.Length;

    public PlayerSessionData this[int index] => DataRef[index];

    public int IndexOf(uint playerNetId) => Array.FindIndex(DataRef, s => s.PlayerNetId == playerNetId);

    public void Add(PlayerSessionData session)
    {
      Array.Resize(ref DataRef, DataRef.Length + 1);
      DataRef[DataRef.Length - 1] = session;
    }
  }

  public PlayerSessions _sessions = new PlayerSessions();

  public float _createdTime = Time.time;

  public virtual float remainingTime
  {
    get
    {
      MultiplayerGameData data = MultiplayerGameState.instance?.ActiveGameData;
      if (data == null || data.MaxGameDuration <= 0)
        return 0f;
      // Example: a 300 second limit with 120 seconds elapsed gives 180, and time past the limit
      // clamps to 0. A missing game or a non-positive limit reads as 0.
      return Mathf.Max(0f, data.MaxGameDuration - (Time.time - _createdTime));
    }
  }

  public virtual uint[] RuntimeData
  {
    get
    {
      List<uint> nexusIds = new List<uint>();
      // Collects the distinct nonzero nexus ids of current sessions, in first-seen order.
      foreach (PlayerSessionData session in GetPlayerSessions().DataRef)
      {
        if (!session.IsNoNexusOwner && !nexusIds.Contains(session.NexusInstanceId))
          nexusIds.Add(session.NexusInstanceId);
      }
      return nexusIds.ToArray();
    }
  }

  public virtual PlayerSessions GetPlayerSessions()
  {
    MultiplayerGameState gameState = MultiplayerGameState.instance;
    int gameId = gameState != null ? gameState._activeGameId : 0;
    // Rebuilds the array only when at least one stale entry exists, so most calls skip the
    // allocation.
    if (Array.Exists(_sessions.DataRef, session => !NetworkClient.spawned.ContainsKey(session.PlayerNetId)))
      _sessions.DataRef = Array.FindAll(_sessions.DataRef, session => NetworkClient.spawned.ContainsKey(session.PlayerNetId));
    foreach (NetworkIdentity identity in NetworkClient.spawned.Values)
    {
      if (!identity.TryGetComponent(out NetworkedPlayer player) || !player.inGame || player.currentGameId != gameId || _sessions.IndexOf(player.netId) >= 0)
        continue;
      _sessions.Add(new PlayerSessionData { PlayerNetId = player.netId, NexusInstanceId = player.currentNexusId });
    }
    return _sessions;
  }

  public virtual bool GetPlayerSession(uint playerNetId, out PlayerSessionData session)
  {
    PlayerSessions sessions = GetPlayerSessions();
    int index = sessions.IndexOf(playerNetId);
    session = index >= 0 ? sessions[index] : default;
    return index >= 0;
  }

  public virtual void OnWeaponShot(ShootInfo shotInfo)
  {
    MultiplayerGameState gameState = MultiplayerGameState.instance;
    // Shots that DoesShotCount rejects, or from shooters not in the game state, are ignored
    // entirely.
    if (!DoesShotCount(gameState, shotInfo) || !gameState.TryGetPlayerIndexById(shotInfo.shooterNetId, out int shooterIndex))
      return;

    ref MultiplayerGameState.PlayerState shooter = ref gameState.GetPlayerState(shooterIndex);
    shooter.ShotsFired++;

    // Zero ids and self-hits fall through to the object-hit branch. The player-hit hook runs even
    // when DoesShotCountAsHit is false; only the counters are skipped.
    if (shotInfo.HitPlayerNetId != 0 && shotInfo.HitPlayerNetId != shotInfo.shooterNetId && gameState.TryGetPlayerIndexById(shotInfo.HitPlayerNetId, out int targetIndex))
    {
      ref MultiplayerGameState.PlayerState target = ref gameState.GetPlayerState(targetIndex);
      if (DoesShotCountAsHit(gameState, shotInfo))
      {
        shooter.ShotsHit++;
        target.TimesHit++;
        // This lookup also refreshes the roster. Writing through _sessions.DataRef changes the
        // stored entry, not a copy.
        int sessionIndex = GetPlayerSessions().IndexOf(target.PlayerNetId);
        if (sessionIndex >= 0)
          _sessions.DataRef[sessionIndex].LastHitTimestamp = NetworkServer.localTimestamp;
      }
      OnShotHitPlayer(gameState, shotInfo, ref shooter, ref target);
    }
    else if (shotInfo.hitType == ShootInfo.EHitType.GameplayObject)
    {
      OnShotHitObject(gameState, shotInfo, ref shooter);
    }
  }

  public virtual bool Host_IsPlayerGoingToWin(uint playerNetId)
  {
    MultiplayerGameState gameState = MultiplayerGameState.instance;
    return gameState != null && gameState.LastGameResult.HasWinningTeam
      && gameState.TryGetPlayerStateById(playerNetId, out MultiplayerGameState.PlayerState playerState)
      && playerState.Team == gameState.LastGameResult.WinningTeam;
  }
}
