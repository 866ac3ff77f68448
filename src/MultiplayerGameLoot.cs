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

    [Header("HUD")]
    [Tooltip("Shown when a player shoots another player and earns points.\nParameters: {SHOOTER}, {TARGET}, {SHOOTER_TEAM}, {POINTS}")]
    public string PlayerShotPlayerMessage;
    
    [Tooltip("Shown when a player shoots another player but the target player had no points to steal.\nParameters: {SHOOTER}, {TARGET}, {SHOOTER_TEAM}")]
    public string PlayerShotPlayerMessageNoPoints;
    
    [Tooltip("Shown when a player loots a nexus.\nParameters: {PLAYER}, {TARGET}, {PLAYER_TEAM}, {POINTS}")]
    public string PlayerLootedNexus;

    [Header(" Audio ")]
    public FMODAudioSource PlayerLootingNexus;

    public override MultiplayerGameLogic GetRuntimeState() => new MultiplayerGameLogicLoot(); 
 
    public override bool CanCreateGame(out string errorMessage)
    {
        errorMessage = null;
        
        if(NexusDefinition == null || NexusDefinition.lootNexuses == null || NexusDefinition.lootNexuses.Length < 5)
        {
            errorMessage = NotEnoughLootNexuses;
            return false;
        }

        if(NexusDefinition == null || NexusDefinition.teamNexuses == null || NexusDefinition.teamNexuses.Length < 2 || NexusDefinition.teamNexuses.Count(p => p.Team == EMultiplayerTeam.Team_2) == 0 || NexusDefinition.teamNexuses.Count(p => p.Team == EMultiplayerTeam.Team_4) == 0)
        {
            errorMessage = NotEnoughTeamNexuses;
            return false;
        }

        return true;
    }
    
    public override bool IsNexusValidForGame(ref NexusInstance nexusInstance) 
        => nexusInstance.Definitions.Any(def => def.type == NexusDefinition.NexusLootType);
}

public class MultiplayerGameLogicLoot : MultiplayerGameLogic
{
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
   
    public float lootRespawnSpeedMultiplier = 1f;
    public float LootRespawnSpeedMultiplier
    {
        get => lootRespawnSpeedMultiplier;
        set => lootRespawnSpeedMultiplier = value;
    }

    public NexusDefinition NexusDefinition => Settings.NexusDefinition;
    
    
    public bool playedGameNearEndSound = false;

    #region Lifecycle

    public override void OnGameCreate(MultiplayerGameData abstractData, MultiplayerGameInfo __)
    {
        _Settings = abstractData as MultiplayerGameLoot;
    }
    
    public override void OnGameStart(MultiplayerGameData abstractData, MultiplayerGameInfo __)
    {
        _Settings = abstractData as MultiplayerGameLoot;
    }

    public override void OnGameEnded(MultiplayerGameData a)
    {
    }

    public override void Update(MultiplayerGameState gameState, float dt)
    {
        if (!NetworkLibrary.AmIHostForGame)
            return;
        
        NexusDefinition nexusDefinition = NetworkingManager.NexusLibrary.GetNexusDefinitions(gameState.CurrentGameDefinition.LocationID);
        if (nexusDefinition == null)
        {
            NetworkLogger.LogError("Nexus definition not in the library!");

            NetworkingManager.Singleton.LeaveGame();
            return;
        }

        bool aNexusIsActive = false;
        foreach (var teamNexus in gameState.activeTeamNexuses)
        {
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
                        ClientPrefs.SetActiveLibraryData(NetworkingManager.AudioLibrary.MultiplayerGameNearComplete, 
                            NetworkingManager.AudioLibrary.MultiplayerGameNearCompleteParameters);
                    }
                    
                    gameState.ChangeTeamPoints(t, Settings.PointsGainedFromNexus * (float)dt);
                }
            }

            aNexusIsActive = true;
        }
        
        //If all loot nexuses are gone, make sure we drop them as quick as possible after our lootRespawnSpeedMultiplier
        LootRespawnSpeedMultiplier = aNexusIsActive ? 1 : Settings.NoLootRespawnMultiplier;

        var aliveLoot = gameState.ActiveLootNexuses.Where(p => p.wasLooted == false);
        foreach (var lootNexus in aliveLoot)
        {
            gameState.UpdateLootNexus(lootNexus, dt * LootRespawnSpeedMultiplier, Settings.TimeToRespawnNexusLoot);
        }

        //Everyone must be on one team
        if (gameState.players.Values.GroupBy(p => (EMultiplayerTeam) p.teamIndex).Count() == 1)
        {
            //Not crushingly needed, but we should only run this at the end
            if(_playerData.Count > 0)
                _playerData.Clear();
        }
    }
    #endregion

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
        bool someoneDied = false;
        if (NetworkLibrary.AmIHostForGame)
        {
            someoneDied = target.SubtractTeamSharedHealth();
        }
        
        if(someoneDied)
            return;

        //If the person we hit has possible points to steal
        var teamPoints = gameState.GetTeamPoints((EMultiplayerTeam) target.teamIndex);
        if (teamPoints > 0)
        {
            //What's the maximum we can steal from them
            int pointsToSteal = Mathf.Min(Mathf.RoundToInt(teamPoints), Settings.PointsStolenShooting);
        
            if (NetworkLibrary.AmIHostForGame)
            {
                //Simulate the points changes for my team (not predictive, just straight away, it's guaranteed)
                gameState.ChangeTeamPoints((EMultiplayerTeam) target.teamIndex, -pointsToSteal);
                gameState.ChangeTeamPoints((EMultiplayerTeam) shooter.teamIndex, pointsToSteal);
            }
            
            ShowHUDMessage(
                gameState.ReplaceActionParameters(Settings.PlayerShotPlayerMessage, shooter.playerID, target.playerID)
                    .Replace("{POINTS}", $"{GetUIPointString(pointsToSteal)}")
                );

            //Point Thief score!
            NetworkingManager.AnalyticsEvents.AddMultiplayerPointsStealCount();
        }
        else
        {
            ShowHUDMessage(
                gameState.ReplaceActionParameters(Settings.PlayerShotPlayerMessageNoPoints, shooter.playerID, target.playerID)
            );
        }
    }
    
    public override void OnShotHitObject(MultiplayerGameState gameState, ShootInfo a, ref MultiplayerGameState.PlayerState shooter)
    {
        //We don't do anything here for this game mode
    }

    public override bool DoesShotCount(MultiplayerGameState gameState, ShootInfo shotInfo)
    {
        var target = gameState.players[shotInfo.targetPlayerID];

        bool targetHasSharesLeft = gameState.GetSharedHealthHP(target.currentState) > 0;
        return shotInfo.authoritativeHit && targetHasSharesLeft;
    }

    public override bool DoesShotCountAsHit(MultiplayerGameState gameState, ShootInfo shotInfo)
    {
        var target = gameState.players[shotInfo.targetPlayerID];
        return DoesShotCount(gameState, shotInfo) && GetPlayerShield(target) > 0f;
    }
    
    public override bool IsRaycastOnValidTarget(MultiplayerGameState gameState, RaycastHit raycastHit, NetworkedPlayer networkedPlayerHit)
    {
        if (networkedPlayerHit.CurrentScene != Player.instance.networkedPlayer.CurrentScene)
        {
            return false;
        }

        var currentTime = NetworkingManager.ServerTime;

        var state = gameState.GetNetworkedPlayerState(networkedPlayerHit.netId);
        if (state.teamIndex == Player.instance.networkedPlayer.TeamIndex)
        {
            return false;
        }

        //Check to see if they're spawning
        if ((currentTime - state.timeOfSpawning) < Settings.SpawnInvulnerabilityDuration)
        {
            return false;
        }  
        
        //Dead players can't be shot
        if (gameState.GetSharedHealthHP(state) <= 0)
        {
            return false;
        }

        return true;
    }
    
    
    
    public override float GetLaserGunCooldownMultiplier() => _Settings.ShootCooldownMultiplier;

    public override string GetCustomGameStateData()
    {
        string[] teamScores = new string[2];
        foreach (var team in NexusDefinition.teamNexuses)
        {
            if (team.type == NexusDefinition.NexusTeamType.Blue)
                teamScores[0] = "Blue,"+ BrickBuildingController.singleton.mainGridBlue.loadedSaveState.playerAndTeamInfo.teamPoints.ToStringCool();

            if (team.type == NexusDefinition.NexusTeamType.Orange)
                teamScores[1] = "Orange,"+ BrickBuildingController.singleton.mainGridOrange.loadedSaveState.playerAndTeamInfo.teamPoints.ToStringCool();
        }

        return string.Join(";", teamScores);
    }

    public override void FromCustomGameStateData(string state)
    {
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

            EMultiplayerTeam selectedTeam;
            if (teamName == "Blue")
                selectedTeam = EMultiplayerTeam.Team_2;
            else if (teamName == "Orange")
                selectedTeam = EMultiplayerTeam.Team_4;
            else
                continue;

            ChangeTeamPoints(selectedTeam, points, SetMaxPoints: false);
        }
    }

    #endregion
    
    
    
    #region Nexuses

    public void Host_PlayerLootNexus(MultiplayerGameLoot data, uint playerID, ref NexusInstance nexusInstance)
    {
        var nexusId = nexusInstance.InstanceId;
        
        //Tell everyone someone opened their footlocker
        ShowHUDMessage(
            nexusInstance.ReplaceActionParameters(
                    data.PlayerLootedNexus.Replace("{POINTS}", $"{data.PointsGainedFromNexus}"), playerID
                )
            );
        
        //Update state for everyone
        NetworkLibrary.Host_AddAction(new EventGameLoot()
        {
            info = new MultiplayerGameLootNexusInfo()
            {
                playerId = playerID,
                nexusId = nexusId
            }
        });
    }
    
    private GenericMachineInstanceRef[] ConvertNexusInstanceIdsToGenericInstanceRef(uint[] nexuses)
    {
        List<GenericMachineInstanceRef> nexusesAvailable = new List<GenericMachineInstanceRef>(nexuses.Length);
        foreach (var nexusPair in NetworkingManager.ActiveNexusInstances.instances)
        {
            NexusInstance nexusInstance = nexusPair.Value;

            //If this nexus can loot
            if (nexusInstance.Definitions.Any(p => p.type == NexusDefinition.NexusLootType))
            {
                nexusesAvailable.Add(new GenericMachineInstanceRef()
                {
                    networkID = nexusInstance.InstanceId,
                    propID = nexusInstance.propID
                });
            }
        }

        return nexusesAvailable.ToArray();
    }

    public void PlayerLootNexus(MultiplayerGameLootNexusInfo info)
    {
        //Host adds the points in processing loot nexus
        if (!NetworkLibrary.AmIHostForGame)
        {
            if (info.playerId == Player.instance.networkedPlayer.netId)
            {
                NetworkingManager.AnalyticsEvents.AddMultiplayerLootCount();
            }

            ShowHUDMessage(GameState.ReplaceActionParameters(
                Settings.PlayerLootedNexus
                    .Replace("{POINTS}", $"{Settings.PointsGainedFromNexus}"),
                info.playerId
            ));
        }

        //Play sound effect and VFX for loot nexus
        NetworkLibrary.ActiveNexusInstances.instances[info.nexusId].PlayInteractSound();
    }
    #endregion

    #region Loot Nexus

    public void OnPlayerEnterNexus(uint playerNetId, ref NexusInstance nexusInstance)
    {
        //Unless on the host, we don't have this information
        if(!NetworkLibrary.AmIHostForGame)
            return;
        
        PlayerData[playerNetId] = new PlayerInNexusTimer()
        {
            IsInNexus = true,
            NexusInstanceId = nexusInstance.InstanceId,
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
            NexusInstanceId = nexusInstance.InstanceId,
            Timer = Time.time,
        };
    }
        
    public bool TryGetLootableNexusPlayerIsIn(Bounds playerBounds, uint[] nexuses, out GenericMachineInstanceRef nexusGenericInstanceRef)
    {
        var nexusInstanceRefs = ConvertNexusInstanceIdsToGenericInstanceRef(nexuses);
        bool found = false;
        nexusGenericInstanceRef = default;
        foreach (var nexusInstanceRef in nexusInstanceRefs)
        {
            var nexusBounds = NetworkingManager.ActiveNexusInstances.instances[nexusInstanceRef.networkID]
                .nexusMachineInstance.ToBounds().AdjustedBoundsAroundLocalSpace(Settings.NexusLootAreaMultiplier);
            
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
    
    #endregion
}
