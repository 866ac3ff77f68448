using Mirror;
using Rewired;
using System;
using System.Linq;
using Unity.Mathematics;
using UnityEngine;
using static AsteroidsInfo;
using Random = System.Random;

public partial class MultiplayerGameLogicAsteroids : MultiplayerGameLogic
{
  public MultiplayerGameLogicAsteroids(MultiplayerGameAsteroids settings)
  {
    Settings = settings;
  }

  public override void OnGameCreate(MultiplayerGameData abstractData, MultiplayerGameInfo info)
  {
    Settings = (MultiplayerGameAsteroids) abstractData;
    _asteroids = new AsteroidInstance[Settings.MaximumAsteroidsOnScreenAndInWaves];
    _asteroidIdsToIndexes = new(_asteroids.Length);
    _asteroidUniqueIdsToDefinitions = Settings.Asteroids.ToDictionary((asteroid) => asteroid.uniqueId, (asteroid) => asteroid);
    _nexusBoundsToInstanceId = new();
    _waveNexuseIds = new();
    _runtimeState.removedAsteroids = new();
  }

  public override void OnGameStart(MultiplayerGameData abstractData, MultiplayerGameInfo info)
  {
    if (!NetworkServer.active)
      return;

#if !UNITY_EDITOR
      if (Settings.UseRandomSeeds)
      {
        Settings.randomSeed = (int)(long)(UnityEngine.Random.Range(int.MinValue, int.MaxValue) * Time.unscaledTime);
        Settings.wavesRandomSeed = (int)(long)(UnityEngine.Random.Range(int.MinValue, int.MaxValue) * Time.unscaledTime);
      }
#endif

    _random = new(Settings.randomSeed);
    _runtimeState.nexusHealth = _previousHealth = Settings.StartingNexusHealth;
    _wavesRandom = new(Settings.wavesRandomSeed);

    _gameStartTick = (int)(double)NetworkTime.localTime;
    _gameEndTick = Settings.MaxGameDuration == 0 ? 0 : (int)((float)NetworkTime.localTime + Settings.MaxGameDuration);

    MultiplayerGameState.instance._gameRuntimeState.GameData = JsonUtility.ToJson(_runtimeState);

    _asteroidsPerTypeCountInWave = new();
    _waveDefinitionsPlayedThisLoop = new();

    if (Settings.DoUnlockPickups)
      MultiplayerGamePickupLogic.instance.UnlockPickupOnDivingPad(Settings.FastReelPickup);

    SetState(EState.BetweenWaves);
    PickRandomNexusesForWave(_wavesRandom.Next());
  }

  public override void OnGameEnded(MultiplayerGameData abstractData)
  {

  }

  public override void Update(MultiplayerGameState gameState, float dt)
  {
    if (!NetworkServer.active)
    {
      if (_asteroids == null)
        return;

      AsteroidInstance[] allAsteroids = _asteroids;
      int i = 0;

      for (int length = allAsteroids.Length; i < length; ++i)
      {
        AsteroidInstance asteroidInstance = allAsteroids[i];
        if (asteroidInstance.AsteroidDefinition == null || !asteroidInstance.Active)
          continue;

        if (asteroidInstance.DoesOrbit)
          asteroidInstance.Instance.transform.position = Quaternion.RotateTowards(Quaternion.identity, asteroidInstance.RotationDirection, (Time.unscaledTime - asteroidInstance.StartTime) * asteroidInstance.OrbitalSpeed) * asteroidInstance.Position;
        else
          asteroidInstance.Instance.transform.position = asteroidInstance.Instance.transform.position + (asteroidInstance.Position * ((AsteroidsCurrentSpeedMultiplier * asteroidInstance.LinearSpeed) / asteroidInstance.SecondsToHitTarget)) * (dt / Vector3.Distance(asteroidInstance.Position, asteroidInstance.Instance.transform.position));
      }

      return;
    }

    int aliveAsteroids = 0;

    for (int i = 0; i < _asteroids.Length; ++i)
    {
      if (_asteroids[i].AsteroidDefinition == null)
      {
        break;
      }

      aliveAsteroids++;

      if (!_asteroids[i].DoesOrbit)
      {
        _asteroids[i].Instance.transform.position = _asteroids[i].Instance.transform.position + (_asteroids[i].Position * ((AsteroidsCurrentSpeedMultiplier * _asteroids[i].LinearSpeed) / _asteroids[i].SecondsToHitTarget)) * (dt / Vector3.Distance(_asteroids[i].Position, _asteroids[i].Instance.transform.position));
      }
      else
      {
        _asteroids[i].Instance.transform.position = Quaternion.RotateTowards(Quaternion.identity, _asteroids[i].RotationDirection, (Time.unscaledTime - _asteroids[i].StartTime) * _asteroids[i].OrbitalSpeed) * _asteroids[i].Position;
      }

      _asteroids[i].Instance.transform.forward = (_asteroids[i].Position - _asteroids[i].Instance.transform.position).normalized;
      
      if ((_asteroids[i].Instance.transform.position - _asteroids[i].Position).magnitude <= 2)
      {
        OnAsteroidHitNexus(i);
        aliveAsteroids--;
        --i;
      }
    }

    UpdateAsteroidsBehaviour(dt);

    int currentHealth = _runtimeState.nexusHealth;
    if (_previousHealth != currentHealth)
    {
      _previousHealth = currentHealth;

      if (currentHealth <= 0)
      {
        ClearAllAsteroids();
        SetState(EState.GameOver);
      }
    }

    if (_runtimeState.state == EState.InWave)
    {
      if (_runtimeState.stateEndTick < NetworkTime.localTime)
      {
        if (!CurrentWave.FinalWave)
        {
          FinishWave();

          _currentAsteroidsCount = 0;

          ClearAllAsteroids();
        }
        else
        {
          SetState(EState.GameOver);
        }
      }
      else
      {
        Host_UpdateAsteroidSpawning();
      }
    }
    else if (_runtimeState.state == EState.BetweenWaves)
    {
      if (_runtimeState.stateEndTick < NetworkTime.localTime)
      {
        StartNextWave();
        PickRandomNexusesForWave(_wavesRandom.Next());
      }
    }
  }

  public override bool CanEnd_Implementation(MultiplayerGameState gameState, out EMultiplayerTeam winningTeam)
  {
    winningTeam = default;

    return _runtimeState.state == EState.GameOver;
  }

  public override void OnShotHitPlayer(MultiplayerGameState gameState, ShootInfo shootInfo, ref MultiplayerGameState.PlayerState shooter, ref MultiplayerGameState.PlayerState target)
  {
    if (Settings.KillPlayerOnEnemyShotHit)
    {
      target.Health = 0;
    }
    else
    {
      if (Settings.FriendlyFireChangeScore != 0)
      {
        _runtimeState.score -= Settings.FriendlyFireChangeScore;
      }
    }
  }

  public override void OnShotHitObject(MultiplayerGameState gameState, ShootInfo shotInfo, ref MultiplayerGameState.PlayerState shooter)
  {
    for (int i = 0; i < _asteroids.Length; i++)
    {
      if (!_asteroids[i].Active)
        break;

      if ((_asteroids[i].Instance.transform.position - shotInfo.target).sqrMagnitude < 400)
      {
        OnAsteroidDestroyedByShot(gameState, shotInfo, i);
        break;
      }
    }
  }

  public override bool DoesShotCount(MultiplayerGameState gameState, ShootInfo shotInfo)
  {
    return true;
  }

  public override bool DoesShotCountAsHit(MultiplayerGameState gameState, ShootInfo shotInfo)
  {
    return true;
  }

  public override bool IsRaycastOnValidTarget(MultiplayerGameState gameState, RaycastHit raycastHit, NetworkedPlayer networkedPlayerHit)
  {
    if (networkedPlayerHit == null)
    {
      return true;
    }
    else
    {
      return true;
    }
  }

  public override float GetLaserGunCooldownMultiplier()
  {
    return CurrentWave.GunCooldownMultiplier;
  }
}
