/*
 * Declares the shared state of the asteroid defence mode. This includes a fixed-size array of
 * asteroid slots, lookups from asteroid id to slot and from definition unique id to definition,
 * the serialisable runtime state mirrored to clients, and the nexuses picked as targets for the
 * current wave. Each slot is filled from network spawn data through FromNetworkInfo. Computed
 * properties derive wave progress, countdowns and loop-scaled multipliers for speed, spawn rate,
 * asteroid caps and points from the runtime state and Settings. OnGUI prints a one-line wave
 * status label at the given row.
 */
using Mirror;
using Rewired;
using System;
using System.Collections.Generic;
using System.Linq;
using Unity.Mathematics;
using UnityEngine;
using static AsteroidsInfo;
using Random = System.Random;

public partial class MultiplayerGameLogicAsteroids : MultiplayerGameLogic
  {
    public struct AsteroidInstance
    {
      public int Id;
      public int TypeId;
      public int Health;
      public float StartTime;
      public Vector3 Position;
      public float LinearSpeed;
      public float OrbitalSpeed;
      public uint TargetId;
      public Quaternion RotationDirection;
      public GameObject Instance;
      public Collider Collider;
      public bool IsWaveAsteroid;
      
      /// <summary>
      /// This is calculated on runtime after the asteroid moves towards Nexus.
      /// Since Nexuses can have different distances - the asteroids speed also needs to be different for each of them.
      /// </summary>
      public float SecondsToHitTarget;
      
      /// <summary>
      /// A slot counts as active only while it holds a GameObject; on a client that has not yet
      /// spawned visuals, a slot can carry a definition with no instance.
      /// </summary>
      public bool Active => Instance != null;
      public AsteroidDefinition AsteroidDefinition { get; set; }

      /// <summary>
      /// Any non-zero Euler angle makes the asteroid orbit by rotating its Position, while an
      /// identity rotation puts it on the linear movement path in Update.
      /// </summary>
      public bool DoesOrbit => RotationDirection.eulerAngles.magnitude > Mathf.Epsilon;

      /// <summary>
      /// Collider and SecondsToHitTarget are not set here; SpawnAsteroidsFromNetworkInfo fills them
      /// right after this call.
      /// </summary>
      public void FromNetworkInfo(AsteroidSpawnInfo networkData, AsteroidDefinition asteroidDefinition, GameObject instance)
      {
        Id = networkData.Id;
        TypeId = networkData.DefinitionId;
        Health = networkData.Health;
        Position = networkData.Position;
        LinearSpeed = networkData.LinearSpeed;
        OrbitalSpeed = networkData.OrbitalSpeed;
        TargetId = networkData.TargetId;
        RotationDirection = networkData.RotationDirection;
        Instance = instance;
        StartTime = networkData.StartTime;
        IsWaveAsteroid = networkData.IsWaveAsteroid;
        AsteroidDefinition = asteroidDefinition;
      }
    }

    public MultiplayerGameAsteroids Settings { get; set; }
    public Random _random;
    public Random _wavesRandom;
    
    /// <summary>
    /// Active slots are kept packed at the front because removal shifts later entries down, so
    /// loops over the array stop at the first empty slot.
    /// </summary>
    public AsteroidInstance[] _asteroids;
    /// <summary>
    /// Maps an asteroid's network Id to its slot index, used to skip spawn records that were
    /// already applied.
    /// </summary>
    public Dictionary<int, int> _asteroidIdsToIndexes;
    public Dictionary<int, AsteroidDefinition> _asteroidUniqueIdsToDefinitions;
    
    public static List<ParticleSystem> _activeVFX = new();
    
    /// <summary>
    /// The int argument receives the current wave asteroid count, and the spawn record can be
    /// edited in place before it is sent.
    /// </summary>
    public delegate void AsteroidInfoDelegate(int spawnAsteroidIndex, ref AsteroidSpawnInfo spawnInfo);
    
    [System.Serializable]
    public struct AsteroidRemovedInfo
    {
      /// <summary>
      /// PlayerID is 0 when no player is credited, as for nexus hits.
      /// </summary>
      public int Id;
      public uint PlayerID;
      public EAsteroidKillType KillType;
      public Vector3 Position;
    }

    public enum EAsteroidKillType
    {
      None = 0,
      ShotByPlayer = 1,
      HitNexus = 2,
      HitPlayer = 3,
      Expired = 4,
      DestroyedByAnotherAsteroid = 5
    }
    
    /// <summary>
    /// Last nexus health seen by the host Update; a change triggers the check for health reaching
    /// zero.
    /// </summary>
    public int _previousHealth;
    public RuntimeState _runtimeState;
    public uint[] _participatingNexusIDs;
    public List<uint> _waveNexuseIds;
    public Dictionary<uint, Bounds> _nexusBoundsToInstanceId;
    /// <summary>
    /// Spawn counts per definition unique id for the current wave, cleared when a new wave starts;
    /// the MaxAlive and player-limit checks in GetAsteroidToSpawn read it.
    /// </summary>
    public Dictionary<int, int> _asteroidsPerTypeCountInWave;
    public int _gameStartTick;
    public int _gameEndTick;
    /// <summary>
    /// Live wave asteroids, compared with GetCurrentMaxAliveAsteroids; it rises on each wave spawn
    /// and falls when a wave asteroid is removed.
    /// </summary>
    public int _currentAsteroidsCount;
    /// <summary>
    /// Wave definition indexes already played this loop, which StartNextWave steps past.
    /// </summary>
    public HashSet<int> _waveDefinitionsPlayedThisLoop;
    
    public int NexusHealth => _runtimeState.nexusHealth;
    public int Score => _runtimeState.score;
    /// <summary>
    /// Fraction of the wave elapsed, 0 outside InWave. Example: stateStartTick 100, stateEndTick
    /// 160 and a current time of 130 give 0.5.
    /// </summary>
    public float NormalisedWaveTime => _runtimeState.state == EState.InWave ? (float)((Time.unscaledTimeAsDouble - _runtimeState.stateStartTick) / (_runtimeState.stateEndTick - _runtimeState.stateStartTick)) : 0;
    public float WaveCountdown => (float)Math.Max(0, _runtimeState.stateEndTick - Time.unscaledTimeAsDouble);
    public int CurrentWaveIndex => _runtimeState.currentWaveIndex;
    public bool IsFinalWave => CurrentWave.FinalWave;
    public AsteroidInstance[] Asteroids => _asteroids;
    public EState CurrentState => _runtimeState.state;
    public float TotalGameTime => (float)(Time.unscaledTimeAsDouble - _gameStartTick) ;
    public MultiplayerGameAsteroids.WaveDefinition[] CurrentWaves => Settings.Waves[_runtimeState.currentWaveDefinitionIndex].Waves;
    public AsteroidWaveDefinition CurrentWave => Settings.Waves[_runtimeState.currentWaveDefinitionIndex];
    public int CurrentDisplayWave => _runtimeState.currentWaveDisplay;
    public int CurrentLoop => _runtimeState.loopNumber;
    /// <summary>
    /// Example: a setting of 0.1 at loop 3 gives 0.7; at loop 9 it would give 0.1, which is clamped
    /// up to 0.2.
    /// </summary>
    public float LoopSpawnRateMultiplier => Mathf.Max(0.2f, 1 - CurrentLoop * Settings.LoopSpawnRateMultiplier);
    public float LoopPointsMultiplier => Mathf.Max(0.1f, Settings.PointsMultiplierPerLoop.Evaluate(_runtimeState.loopNumber));
    /// <summary>
    /// The slowdown factor applies only until slowdownEndTick; after that asteroids move at normal
    /// speed.
    /// </summary>
    public float AsteroidsCurrentSpeedMultiplier => Time.unscaledTime < _runtimeState.slowdownEndTick ? _runtimeState.slowdownMultiplier : 1;
    /// <summary>
    /// Example: MaxAsteroidCountPerLoopChange 0.25 at loop 2 gives 0.5, with a floor of 0.1.
    /// </summary>
    public float MaxAsteroidCountMultiplier => Mathf.Max(0.1f, 1 - (CurrentLoop * Settings.MaxAsteroidCountPerLoopChange));
    /// <summary>
    /// Both loop factors scale the spawn gap together; for example, 0.7 × 0.5 leaves 0.35 of the
    /// wave's base time between asteroids.
    /// </summary>
    public float SpawnRateMultiplier => LoopSpawnRateMultiplier * MaxAsteroidCountMultiplier;
    public float TimeSinceLastAsteroidSpawn => (int)Time.unscaledTimeAsDouble - _runtimeState.lastWaveAsteroidSpawnTick;

    public void OnGUI(int row)
    {
      GUI.Label(new(10, row * 20, 1000, 20), $"Wave {CurrentDisplayWave} ({(_runtimeState.state is EState.InWave ? "Playing" : _runtimeState.state is EState.GameOver ? "Game Over" : "Next Wave Soon")})");
    }
  }
