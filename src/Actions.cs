using System;
using Mirror;
using UnityEngine;

public class AsteroidsAction : NetworkAction
{
    public AsteroidsInfo info;
    public override NetworkActionInfo GetInfo() { return info; }

    public override bool ProcessOnHost(NetworkConnectionToClient sender)
    {
        var gameMode = Player.CurrentGamemode as GamemodeNexus;
        var gameData = gameMode.NetworkGameInformation;
        
        gameData.state.ApplyDelta(ref info.runtimeState);
        
        foreach (var asteroid in info.asteroids)
        {
            gameData.state.currentAsteroids[asteroid.Id] = new MultiplayerGameLogicAsteroids.AsteroidEntity()
            {
                Id = asteroid.Id,
                definitionId = asteroid.DefinitionId,
                position = asteroid.Position,
                target = asteroid.TargetId,
                linearSpeed = asteroid.LinearSpeed,
                orbitalSpeed = asteroid.OrbitalSpeed,
                // Mended: the host kept every asteroid as a non-wave one with HP 0, where the clients take the wave flag from the spawn
                // info and start at full HP; both sides now agree.
                isWaveAsteroid = asteroid.IsWaveAsteroid,
                HP = byte.MaxValue,
            };
        }

        ForwardToClients = !info.IgnoreProcessing;
        ActionProcessed = true;

        return true;
    }
}

[Serializable]
public class AsteroidsInfo : NetworkActionInfo
{
    [Serializable]
    public struct AsteroidSpawnInfo
    {
        public int Id;
        public int DefinitionId;
        public Vector3 Position;
        public uint TargetId;
        public float LinearSpeed;
        public float OrbitalSpeed;
        public bool IsWaveAsteroid;
    }
    
    public AsteroidSpawnInfo[] asteroids;
    public MultiplayerGameLogicAsteroids.RuntimeState runtimeState;
    
    public override void ProcessOnClient()
    {
        var gameMode = Player.CurrentGamemode as GamemodeNexus;
        var gameData = gameMode.NetworkGameInformation;

        gameData.state.ApplyDelta(ref runtimeState);
        
        foreach (var asteroid in asteroids)
        {
            gameData.state.currentAsteroids[asteroid.Id] = new MultiplayerGameLogicAsteroids.AsteroidEntity()
            {
                Id = asteroid.Id,
                definitionId = asteroid.DefinitionId,
                position = asteroid.Position,
                target = asteroid.TargetId,
                linearSpeed = asteroid.LinearSpeed,
                orbitalSpeed = asteroid.OrbitalSpeed,
                isWaveAsteroid = asteroid.IsWaveAsteroid,
                nextFireTime = 0,
                isGravityPaused = false,
                Processed = false,
                HP = byte.MaxValue,
                inPlayerParentSpace = false,
                lastFireTime = 0,
                Position = asteroid.Position,
                playerParent = null,
                timePausedGravity = 0,
                wakeTime = 0
            }; 
        }

        ActionProcessed = true;
    }

    public override string ToString()
    {
        return $"{nameof(asteroids)}: {asteroids}";
    }
}
