/*
 * Applies an asteroid-mode network action. The host and each client cast the active game logic to
 * the asteroids logic, apply the runtime-state delta carried in the info, and then spawn the
 * listed asteroids from that same info. The host also decides whether the action is forwarded to
 * clients.
 */
using System;
using Mirror;
using UnityEngine;

public class AsteroidsAction : NetworkAction
{
    public AsteroidsInfo info;
    public override NetworkActionInfo GetInfo() { return info; }

    public override bool ProcessOnHost(NetworkConnectionToClient sender)
    {
        var gameMode = MultiplayerGameState.ActiveLogic as MultiplayerGameLogicAsteroids;
        
        // The delta is applied before spawning, so the spawns see the updated runtime state. It is
        // passed by ref, so any change the logic makes lands in the info that may be forwarded.
        gameMode.ApplyDelta(ref info.runtimeState);
        
        gameMode.SpawnAsteroidsFromNetworkInfo(info);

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
        public int Health;
        public float StartTime;
        public Quaternion RotationDirection;
    }
    
    public AsteroidSpawnInfo[] asteroids;
    public MultiplayerGameLogicAsteroids.RuntimeState runtimeState;
    
    public override void ProcessOnClient()
    {
        var gameMode = MultiplayerGameState.ActiveLogic as MultiplayerGameLogicAsteroids;

        gameMode.ApplyDelta(ref runtimeState);
        
        gameMode.SpawnAsteroidsFromNetworkInfo(this);

        ActionProcessed = true;
    }

    public override string ToString()
    {
        return $"{nameof(asteroids)}: {asteroids}";
    }
}
