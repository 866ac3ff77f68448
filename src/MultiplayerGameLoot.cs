/*
 * Defines the loot-nexus multiplayer mode. MultiplayerGameLoot is the tunable asset that checks a
 * map has enough nexuses and creates MultiplayerGameLogicLoot. Each frame on the host, the logic
 * drains and grants team points for owned team nexuses and advances loot nexus respawns. It
 * settles PVP hits by damaging shared health or stealing points. It also tracks player nexus entry
 * times, queues loot messages, and keeps a text form of team scores for saving and restoring.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

[CreateAssetMenu(menuName = "Defines/Multiplayer Games/Loot Nexus")]
public class MultiplayerGameLoot : MultiplayerGameData
{
    [Header("Game Specific Settings")]
    [Tooltip("How many points are needed to win")]
    public int PointsToWin = 2000;

    [Tooltip("Once spawned in home nexus, how long will the player be invulenrable for")]
    public float SpawnInvulnerabilityDuration;
    
    [Header("Error Messages")]
    public string NotEnoughLootNexuses;
    public string NotEnoughTeamNexuses;

    [Header("Nexuses")]
    public NexusDefinition NexusDefinition;

    [Tooltip("How many points do players get from Nexuses after standing in them for long enough")]
    public int PointsGainedFromNexus = 200;

    [Tooltip("How long (in seconds) do players need to stand inside Nexuses to grab their points")]
    public float TimeToLootNexus = 3f;

    [Tooltip("How long (in seconds) does it take for a Nexus to respawn its loot")]
    public float TimeToRespawnNexusLoot = 20f;

    [Tooltip("If there are no active loot nexuses, speed up loot regen by this multiplier")]
    public float NoLootRespawnMultiplier = 2f;

    [Tooltip("Scale the nexus area the player needs to be in to loot the nexus.\n2 means it's twice as big, player can just be around.\n0.5 means it's HALF as big, player needs to really be in the centre.")]
    public float NexusLootAreaMultiplier = 1;

    [Header("PVP")]
    [Tooltip("How many points do players steal when shooting one another with the laser gun")]
    public int PointsStolenShooting = 200;

    [Tooltip("How much health do players have - once the last one is removed they respawn back at their home nexus.")]
    public byte PlayerHealth = 1;
    
    [Tooltip("How much shield do players have - if shot without a shield, health will be removed.\nRegenerates over time.")]
    public byte PlayerShield = 1;

    [Tooltip("How long does it take for the player's shield to regenerate.\nThis regenerates ALL shield points, not one by one.")]
    public float ShieldRegenerateDuration = 1f;

    public float ShootCooldownMultiplier = 1f;

    [Header("HUD")]
    [Tooltip("Shown when a player shoots another player and earns points.\nParameters: {SHOOTER}, {TARGET}, {SHOOTER_TEAM}, {POINTS}")]
    public string PlayerShotPlayerMessage;
    
    [Tooltip("Shown when a player shoots another player but the target player had no points to steal.\nParameters: {SHOOTER}, {TARGET}, {SHOOTER_TEAM}")]
    public string PlayerShotPlayerMessageNoPoints;
    
    [Tooltip("Shown when a player loots a nexus.\nParameters: {PLAYER}, {TARGET}, {PLAYER_TEAM}, {POINTS}")]
    public string PlayerLootedNexus;

    [Header(" Audio ")]
    public FMODAudioSource PlayerLootingNexus;

    /// <summary>
    /// Each call returns a fresh logic object, whose settings are filled by OnGameCreate or
    /// OnGameStart.
    /// </summary>
    public override MultiplayerGameLogic GetRuntimeState() => new MultiplayerGameLogicLoot(); 
 
    public override bool CanCreateGame(out string errorMessage)
    {
        errorMessage = null;
        
        // At least 5 loot nexuses are required, and a missing definition fails this first check.
        if(NexusDefinition == null || NexusDefinition.lootNexuses == null || NexusDefinition.lootNexuses.Length < 5)
        {
            errorMessage = NotEnoughLootNexuses;
            return false;
        }

        // At least two team nexuses are needed, with at least one for Team_2 and one for Team_4.
        // These two are the teams named Blue and Orange in the score text.
        if(NexusDefinition == null || NexusDefinition.teamNexuses == null || NexusDefinition.teamNexuses.Length < 2 || NexusDefinition.teamNexuses.Count(p => p.team == EMultiplayerTeam.Team_2) == 0 || NexusDefinition.teamNexuses.Count(p => p.team == EMultiplayerTeam.Team_4) == 0)
        {
            errorMessage = NotEnoughTeamNexuses;
            return false;
        }

        return true;
    }
    
    /// <summary>
    /// Only loot-team nexuses count as valid for this mode.
    /// </summary>
    public override bool IsNexusValidForGame(ref NexusInstance nexusInstance) 
        => nexusInstance.team == EMultiplayerTeam.Loot;
}

public class MultiplayerGameLogicLoot : MultiplayerGameLogic
{
    /// <summary>
    /// Host-side record of a player's last nexus entry or exit: whether the player is inside, which
    /// nexus, and the Time.time of the change.
    /// </summary>
    public struct PlayerInNexusTimer
    {
        public bool IsInNexus;
        public uint NexusInstanceId;
        public float Timer;
    }
    
    public MultiplayerGameLoot _Settings;
    public MultiplayerGameLoot Settings
    {
        get => _Settings;
        set => _Settings = value;
    }

    public Dictionary<uint, PlayerInNexusTimer> _playerData = new Dictionary<uint, PlayerInNexusTimer>();
    public Dictionary<uint, PlayerInNexusTimer> PlayerData => _playerData;

    /// <summary>
    /// The last parsed points per team name, used as the fallback when restoring offline.
    /// </summary>
    public Dictionary<string, int> LootNexusPointsData = new Dictionary<string, int>();

    /// <summary>
    /// Points back at this same object, so the offline fallback reads this instance's own
    /// LootNexusPointsData.
    /// </summary>
    public MultiplayerGameLogicLoot _stateSinceDeliveryFailure => this;
   
    public float lootRespawnSpeedMultiplier = 1f;
    public float LootRespawnSpeedMultiplier
    {
        get => lootRespawnSpeedMultiplier;
        set => lootRespawnSpeedMultiplier = value;
    }

    public NexusDefinition NexusDefinition => Settings.NexusDefinition;
    
    
    /// <summary>
    /// Stops the near-end sound from repeating once it has played.
    /// </summary>
    public bool playedGameNearEndSound = false;

    #region Lifecycle

    public override void OnGameCreate(MultiplayerGameData abstractData, MultiplayerGameInfo __)
    {
        _Settings = abstractData as MultiplayerGameLoot;
    }
    
    public override void OnGameStart(MultiplayerGameData abstractData, MultiplayerGameInfo __)
    {
        _Settings = abstractData as MultiplayerGameLoot;
        // Resets every player's health and shield to the configured values, writing through ref
        // into the runtime state's player array.
        foreach (ref MultiplayerGameState.PlayerState player in MultiplayerGameState.instance._gameRuntimeState.Players.AsSpan())
        {
            player.Health = _Settings.PlayerHealth;
            player.Shield = _Settings.PlayerShield;
        }
    }

    public override void OnGameEnded(MultiplayerGameData a)
    {
    }

    public override void Update(MultiplayerGameState gameState, float dt)
    {
        // All point and respawn changes are made only by the host.
        if (!NetworkLibrary.AmIHostForGame)
            return;
        
        NexusDefinition nexusDefinition = Settings.NexusDefinition;
        if (nexusDefinition == null)
        {
            Debug.LogError("Nexus definition not in the library!");

            // A missing definition ends the game early rather than running with no nexuses.
            gameState.RequestEndGameEarly();
            return;
        }

        bool aNexusIsActive = false;
        foreach (var teamNexus in nexusDefinition.teamNexuses)
        {
            // For each team nexus owned by a team, every other team loses and the owner gains
            // PointsGainedFromNexus scaled by dt. A value of 200 with a 0.05 s frame moves 10
            // points each way.
            if (gameState.IsNexusOwnedByATeam(teamNexus, out byte teamIndex))
            {
                EMultiplayerTeam team = (EMultiplayerTeam)teamIndex;
                var otherTeams = gameState.GetTeamsThatArentMine(team).ToList();
                foreach (var t in otherTeams)
                    gameState.ChangeTeamPoints(t, -Settings.PointsGainedFromNexus * (float)dt);
            
                var myTeams = new []{team};
                foreach (var t in myTeams)
                {
                    //If we're near the winning point, play another game near end sound effect
                    if (!playedGameNearEndSound && Settings.PointsToWin - GetUIPointString(gameState.GetTeamPoints(t)) <= Settings.PointsGainedFromNexus * 4)
                    {
                        playedGameNearEndSound = true;
                        AudioManager.TryPlayOneShot(nexusDefinition.Audio.GameNearEnd);
                        AudioManager.SetGlobalAudioParameter(nexusDefinition.Audio.GameCapturedParameter, GetUIPointString(gameState.GetTeamPoints(t)));
                    }
                    
                    gameState.ChangeTeamPoints(t, Settings.PointsGainedFromNexus * (float)dt);
                }
            }

            // This is set on every pass over teamNexuses, owned or not. The respawn multiplier
            // therefore stays 1 whenever any team nexus exists, and uses NoLootRespawnMultiplier
            // only when the list is empty.
            aNexusIsActive = true;
        }
        
        //If all loot nexuses are gone, make sure we drop them as quick as possible after our lootRespawnSpeedMultiplier
        LootRespawnSpeedMultiplier = aNexusIsActive ? 1 : Settings.NoLootRespawnMultiplier;

        // Only loot nexuses whose _hasPoints is set are advanced, with dt scaled by the
        // multiplier.
        var aliveLoot = nexusDefinition.lootNexuses.Where(p => p._hasPoints);
        foreach (var lootNexus in aliveLoot)
        {
            gameState.UpdateLootNexus(lootNexus, dt * LootRespawnSpeedMultiplier, Settings.TimeToRespawnNexusLoot);
        }

        //Everyone must be on one team
        if (gameState.RuntimeState.Players.GroupBy(p => p.Team).Count() == 1)
        {
            //Not crushingly needed, but we should only run this at the end
            if(_playerData.Count > 0)
                _playerData.Clear();
        }
    }
    #endregion

    /// <summary>
    /// The first team in teamPoints whose floored points reach PointsToWin wins. If none does,
    /// winningTeam stays default and false is returned.
    /// </summary>
    public override bool CanEnd_Implementation(MultiplayerGameState gameState, out EMultiplayerTeam winningTeam)
    {
        winningTeam = default;

        foreach (var d in gameState.teamPoints)
        {
            if (GetUIPointString(d.Value) >= Settings.PointsToWin)
            {
                winningTeam = d.Key;
                return true;
            }
        }
        
        return false;
    }
    
    #region PVP
    
    
    
    public override void OnShotHitPlayer(MultiplayerGameState gameState, ShootInfo shootInfo, ref MultiplayerGameState.PlayerState shooter, 
        ref MultiplayerGameState.PlayerState target)
    {
        // Clients never apply damage, so on a client this stays false and the point handling below
        // always runs.
        bool someoneDied = false;
        if (NetworkLibrary.AmIHostForGame)
        {
            someoneDied = target.SubtractTeamSharedHealth();
        }
        
        // Returning early when health runs out means a killing shot steals no points.
        if(someoneDied)
            return;

        //If the person we hit has possible points to steal
        var teamPoints = gameState.GetTeamPoints(target.Team);
        // Steals the team's points rounded to a whole number, capped at PointsStolenShooting;
        // 150.6 points with a cap of 200 steal 151.
        if (teamPoints > 0)
        {
            //What's the maximum we can steal from them
            int pointsToSteal = Mathf.Min(Mathf.RoundToInt(teamPoints), Settings.PointsStolenShooting);
        
            if (NetworkLibrary.AmIHostForGame)
            {
                //Simulate the points changes for my team (not predictive, just straight away, it's guaranteed)
                gameState.ChangeTeamPoints(target.Team, -pointsToSteal);
                gameState.ChangeTeamPoints(shooter.Team, pointsToSteal);
            }
            
            // Every peer shows the message, but only the host moved the points.
            ShowHUDMessage(
                gameState.ReplaceActionParameters(Settings.PlayerShotPlayerMessage, shooter.PlayerNetId, target.PlayerNetId)
                    .Replace("{POINTS}", $"{GetUIPointString(pointsToSteal)}")
                );

            //Point Thief score!
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Multiplayer:PointsStealCount", 1f);
        }
        else
        {
            ShowHUDMessage(
                gameState.ReplaceActionParameters(Settings.PlayerShotPlayerMessageNoPoints, shooter.PlayerNetId, target.PlayerNetId)
            );
        }
    }
    
    public override void OnShotHitObject(MultiplayerGameState gameState, ShootInfo a, ref MultiplayerGameState.PlayerState shooter)
    {
        //We don't do anything here for this game mode
    }

    public override bool DoesShotCount(MultiplayerGameState gameState, ShootInfo shotInfo)
    {
        // A shot counts only when it hit a player whose state shows health above 0.
        gameState.TryGetPlayerStateById(shotInfo.HitPlayerNetId, out var target);

        bool targetHasSharesLeft = target.Health > 0;
        return shotInfo.hitType == ShootInfo.EHitType.Player && targetHasSharesLeft;
    }

    public override bool DoesShotCountAsHit(MultiplayerGameState gameState, ShootInfo shotInfo)
    {
        gameState.TryGetPlayerStateById(shotInfo.HitPlayerNetId, out var target);
        // A counted shot is also a hit only while the target still has shield.
        return DoesShotCount(gameState, shotInfo) && target.Shield > 0f;
    }
    
    public override bool IsRaycastOnValidTarget(MultiplayerGameState gameState, RaycastHit raycastHit, NetworkedPlayer networkedPlayerHit)
    {
        // Targets in another scene, on the local player's team, still inside their invulnerability
        // window, or with no health cannot be hit.
        if (networkedPlayerHit.gameObject.scene != Player.instance.networkedPlayer.gameObject.scene)
        {
            return false;
        }

        var currentTime = Mirror.NetworkTime.localTime;

        gameState.TryGetPlayerStateById(networkedPlayerHit.netId, out var state);
        if (state.Team == Player.instance.networkedPlayer.TeamAssignment)
        {
            return false;
        }

        //Check to see if they're spawning
        if (currentTime < state.InvulnerableTickEnd)
        {
            return false;
        }  
        
        //Dead players can't be shot
        if (state.Health <= 0)
        {
            return false;
        }

        return true;
    }
    
    
    
    public override float GetLaserGunCooldownMultiplier() => _Settings.ShootCooldownMultiplier;

    public override string GetCustomGameStateData()
    {
        // Builds a string such as Blue,350;Orange,1200 from floored points. A team with no team
        // nexus keeps its bare Blue, or Orange, entry with no number.
        string[] teamScores = { "Blue,", "Orange," };
        foreach (var team in NexusDefinition.teamNexuses)
        {
            if (team.team == EMultiplayerTeam.Team_2)
                teamScores[0] = "Blue,"+ GetUIPointString(MultiplayerGameState.instance.GetTeamPoints(EMultiplayerTeam.Team_2));

            if (team.team == EMultiplayerTeam.Team_4)
                teamScores[1] = "Orange,"+ GetUIPointString(MultiplayerGameState.instance.GetTeamPoints(EMultiplayerTeam.Team_4));
        }

        return string.Join(";", teamScores);
    }

    public override void FromCustomGameStateData(string state)
    {
        // Each entry is split at the comma into a name and points. An empty or unparseable number
        // is skipped online; offline it falls back to the last stored value for that name, or 0.
        string[] teams = state.Split(";");
        foreach (var team in teams)
        {
            string teamName = team.Split(',')[0];
            string teamPoints = team.Split(',')[1];

            if (!int.TryParse(teamPoints, out int points))
            {
                if (NetworkingManager.IsOffline)
                    points = _stateSinceDeliveryFailure.LootNexusPointsData.TryGetValue(teamName, out int val) ? val : 0;
                else continue;
            }

            // The value is stored before the name is mapped, so unknown names are kept here but
            // never applied to a team.
            LootNexusPointsData[teamName] = points;

            EMultiplayerTeam selectedTeam;
            if (teamName == "Blue")
                selectedTeam = EMultiplayerTeam.Team_2;
            else if (teamName == "Orange")
                selectedTeam = EMultiplayerTeam.Team_4;
            else
                continue;

            MultiplayerGameState.instance.SetTeamPoints(selectedTeam, points);
        }
    }

    #endregion
    
    
    
    #region Nexuses

    /// <summary>
    /// The host queues a HUD message with the points and nexus name filled in, then broadcasts a
    /// loot action carrying the player, nexus id, points and respawn delay.
    /// </summary>
    public void Host_PlayerLootNexus(MultiplayerGameLoot data, uint playerID, ref NexusInstance nexusInstance)
    {
        var nexusId = nexusInstance.commonInfo.myMachineId;
        
        //Tell everyone someone opened their footlocker
        ShowHUDMessage(
            MultiplayerGameState.instance.ReplaceActionParameters(
                    data.PlayerLootedNexus.Replace("{POINTS}", $"{data.PointsGainedFromNexus}").Replace("{TARGET}", nexusInstance.displayName), playerID
                )
            );
        
        //Update state for everyone
        NetworkLibrary.Host_AddAction(new MultiplayerGameLootNexusAction()
        {
            info = new MultiplayerGameLootNexusInfo()
            {
                playerID = playerID,
                nexusID = nexusId,
                points = data.PointsGainedFromNexus,
                pointsRespawnDelay = data.TimeToRespawnNexusLoot
            }
        });
    }
    
    /// <summary>
    /// Keeps only loot-team nexuses whose id is in the given list. The result follows the order of
    /// the definition's instances, not the order of the input.
    /// </summary>
    private GenericMachineInstanceRef[] ConvertNexusInstanceIdsToGenericInstanceRef(uint[] nexuses)
    {
        List<GenericMachineInstanceRef> nexusesAvailable = new List<GenericMachineInstanceRef>(nexuses.Length);
        foreach (var nexusPair in NexusDefinition.instances)
        {
            NexusInstance nexusInstance = nexusPair.Value;

            //If this nexus can loot
            if (nexusInstance.team == EMultiplayerTeam.Loot && nexuses.Contains(nexusPair.Key))
            {
                nexusesAvailable.Add(MachineManager.Instance.machineRefById[nexusPair.Key]);
            }
        }

        return nexusesAvailable.ToArray();
    }

    public void PlayerLootNexus(MultiplayerGameLootNexusInfo info)
    {
        //Host adds the points in processing loot nexus
        if (!NetworkLibrary.AmIHostForGame)
        {
            // Only the looting player's own client records the analytics event.
            if (info.playerID == Player.instance.networkedPlayer.netId)
            {
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Multiplayer:LootCount", 1f);
            }

            // The host's message comes from Host_PlayerLootNexus, so this one is shown only on
            // other peers.
            ShowHUDMessage(MultiplayerGameState.instance.ReplaceActionParameters(
                Settings.PlayerLootedNexus
                    .Replace("{POINTS}", $"{Settings.PointsGainedFromNexus}"),
                info.playerID
            ));
        }

        //Play sound effect and VFX for loot nexus
        NexusDefinition.instances[info.nexusID].PlayInteractSound();
    }
    #endregion

    #region Loot Nexus

    public void OnPlayerEnterNexus(uint playerNetId, ref NexusInstance nexusInstance)
    {
        //Unless on the host, we don't have this information
        if(!NetworkLibrary.AmIHostForGame)
            return;
        
        // Overwrites any earlier record for the player, so only the latest entry or exit is kept.
        PlayerData[playerNetId] = new PlayerInNexusTimer()
        {
            IsInNexus = true,
            NexusInstanceId = nexusInstance.commonInfo.myMachineId,
            Timer = Time.time,
        };
    }
    
    public void OnPlayerLeftNexus(uint playerNetId, ref NexusInstance nexusInstance)
    {
        //Unless on the host, we don't have this information
        if(!NetworkLibrary.AmIHostForGame)
            return;
        
        PlayerData[playerNetId] = new PlayerInNexusTimer()
        {
            IsInNexus = false,
            NexusInstanceId = nexusInstance.commonInfo.myMachineId,
            Timer = Time.time,
        };
    }
        
    /// <summary>
    /// Returns the first listed loot nexus whose bounds, scaled by NexusLootAreaMultiplier,
    /// intersect the player's bounds; a multiplier of 2 scales each nexus's bounds by 2 before the
    /// test. With no match, the out value is default and false is returned.
    /// </summary>
    public bool TryGetLootableNexusPlayerIsIn(Bounds playerBounds, uint[] nexuses, out GenericMachineInstanceRef nexusGenericInstanceRef)
    {
        var nexusInstanceRefs = ConvertNexusInstanceIdsToGenericInstanceRef(nexuses);
        bool found = false;
        nexusGenericInstanceRef = default;
        foreach (var nexusInstanceRef in nexusInstanceRefs)
        {
            var nexusBounds = NexusDefinition.instances[nexusInstanceRef.instanceId]
                .ToBounds().AdjustedBoundsAroundLocalSpace(Settings.NexusLootAreaMultiplier);
            
            if (nexusBounds.Intersects(playerBounds))
            {
                found = true;
                nexusGenericInstanceRef = nexusInstanceRef;
                break;
            }
        }

        return found;
    }
    #endregion
    
    #region Utility

    public void ShowHUDMessage(string message)
    {
        HUDMessageManager.QueueMessage(message);
    }

    /// <summary>
    /// Floors to an int, so 199.9 gives 199 and a point counts only once the whole unit is reached.
    /// </summary>
    public int GetUIPointString(float points)
    {
        return Mathf.FloorToInt(points);
    }
    
    #endregion
}
