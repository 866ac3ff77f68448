/*
 * Handles asteroid removal and wave targeting on the host. Nexus hits, player hits and shots lead
 * to RemoveAsteroid or DestroyAsteroid, and DestroyAsteroid first requests spawns for the
 * definition's sub-asteroids. RemoveAsteroid logs the removal in the runtime state, republishes
 * that state, destroys the GameObject and shifts later slots down. Because of that shift, callers
 * looping over the array step their index back after a removal. PickRandomNexusesForWave picks the
 * wave's nexuses from player-owned nexus machines and stores enlarged bounds for intersection
 * checks.
 */
using Mirror;
using Rewired;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using Unity.Mathematics;
using UnityEngine;
using static AsteroidsInfo;
using Random = System.Random;

public partial class MultiplayerGameLogicAsteroids : MultiplayerGameLogic
  {
    public void OnAsteroidHitPlayer(int asteroidIndex, uint playerNetId)
    {
      RemoveAsteroid(asteroidIndex, EAsteroidKillType.HitPlayer, playerNetId);
    }

    public void OnAsteroidHitNexus(int asteroidIndex)
    {
      // Each hit costs one point, clamped between 0 and StartingNexusHealth; the host Update
      // reacts when health reaches zero.
      ChangeNexusHealth(-1);
      RemoveAsteroid(asteroidIndex, EAsteroidKillType.HitNexus, 0);
    }

    public void OnAsteroidDestroyedByShot(MultiplayerGameState gameState, ShootInfo shotInfo, int asteroidIndex)
    {
      // Every active asteroid within 20 units of the hit one, including itself, is destroyed and
      // credited to the shooter.
      DestroyAllAsteroidsAround(_asteroids[asteroidIndex].Instance.transform.position, 20, shotInfo.shooterNetId);
    }

    public void DestroyAllAsteroidsAround(Vector3 position, float radius, uint playerToAttributeTo)
    {
      for (int i = 0; i < _asteroids.Length; ++i)
      {
        if (!_asteroids[i].Active)
          break;

        // The check uses squared distances, so a radius of 20 skips anything farther than 400
        // squared units.
        if ((_asteroids[i].Instance.transform.position - position).sqrMagnitude > radius * radius)
          continue;

        DestroyAsteroid(i, EAsteroidKillType.DestroyedByAnotherAsteroid, _asteroids[i].Instance.transform.position, playerToAttributeTo);
        // The removal shifts the next asteroid into slot i, so the index steps back to test it.
        --i;
      }
    }

    public void DestroyAsteroid(int asteroidIndex, EAsteroidKillType asteroidKillType, uint playerToAttributeTo)
    {
      DestroyAsteroid(asteroidIndex, asteroidKillType, _asteroids[asteroidIndex].Instance.transform.position, playerToAttributeTo);
    }
    public void DestroyAsteroid(int asteroidIndex, EAsteroidKillType asteroidKillType, Vector3 asteroidPositionWhenDestroyed, uint playerToAttributeTo)
    {
      if (!_asteroids[asteroidIndex].Active)
        return;

      // Sub-asteroid requests are sent before the parent is removed, while its definition can
      // still be read from the slot.
      if (_asteroids[asteroidIndex].AsteroidDefinition.SubAsteroids.Length > 0)
      {
        List<Vector3> randomSpawnSpread = new()
        {
          Vector3.zero
        };

        // Builds one offset per asteroid spawned at a minimum, with the first at the death point.
        // Each sub-asteroid placed at the death point takes the next offset in turn.
        for (int i = 1; i < _asteroids[asteroidIndex].AsteroidDefinition.SubAsteroids.Sum((setting) => setting.AutoSpawnNumberMin); ++i)
        {
          // Example: two settings with AutoSpawnNumberMin of 2 and 3 give 5 offsets, each within
          // 50 units, with the first at zero.
          randomSpawnSpread.Add(UnityEngine.Random.insideUnitSphere * 50);
        }

        int spreadIndex = 0;

        foreach (AsteroidDefinition.AutoSpawnSetting subAsteroidSettings in _asteroids[asteroidIndex].AsteroidDefinition.SubAsteroids)
        {
          // One spawn per setting goes to the death point plus the next offset; the lambda
          // captures spreadIndex, so each invocation advances it.
          Host_SendSpawnAsteroidNetworkAction(subAsteroidSettings.Asteroid, (int index, ref AsteroidSpawnInfo spawnInfo) =>
          {
            spawnInfo.StartTime = Time.unscaledTime;
            spawnInfo.Position = asteroidPositionWhenDestroyed + randomSpawnSpread[spreadIndex++];
          });

          int i = 0;

          // AutoSpawnNumberMin more spawns follow, each with a random orbit direction from the
          // horizontal and vertical ranges and a random linear speed, keeping the position from
          // the randomised spawn info.
          while (i < subAsteroidSettings.AutoSpawnNumberMin)
          {
            Host_SendSpawnAsteroidNetworkAction(subAsteroidSettings.Asteroid, (int index, ref AsteroidSpawnInfo spawnInfo) =>
            {
              spawnInfo.StartTime = Time.unscaledTime;
              spawnInfo.RotationDirection = Quaternion.Euler(new(RandomRange(subAsteroidSettings.HorizontalRange), RandomRange(subAsteroidSettings.VerticalRange), 0));
              spawnInfo.LinearSpeed = RandomRange(subAsteroidSettings.LinearSpeed);
            });

            ++i;
          }
        }
      }

      RemoveAsteroid(asteroidIndex, asteroidKillType, asteroidPositionWhenDestroyed, playerToAttributeTo);
    }
    public void RemoveAsteroid(int asteroidIndex, EAsteroidKillType asteroidKillType, uint playerToAttributeTo)
    {
      RemoveAsteroid(asteroidIndex, asteroidKillType, _asteroids[asteroidIndex].Instance.transform.position, playerToAttributeTo);
    }

    public void RemoveAsteroid(int asteroidIndex, EAsteroidKillType asteroidKillType, Vector3 asteroidPositionWhenDestroyed, uint playerToAttributeTo)
    {
      if (!_asteroids[asteroidIndex].Active)
        return;

      // The record tells clients, through the next serialised state, which asteroid went, how it
      // went, and who is credited.
      _runtimeState.removedAsteroids.Add(new()
      {
        Id = _asteroids[asteroidIndex].Id,
        PlayerID = playerToAttributeTo,
        KillType = asteroidKillType,
        Position = asteroidPositionWhenDestroyed,
      });

      MultiplayerGameState.instance._gameRuntimeState.GameData = JsonUtility.ToJson(_runtimeState);
      MultiplayerGameState.instance.SetDirty();

      UnityEngine.Object.Destroy(_asteroids[asteroidIndex].Instance);

      // Only slots flagged IsWaveAsteroid lower the count that Host_UpdateAsteroidSpawning
      // compares with the cap.
      if (_asteroids[asteroidIndex].IsWaveAsteroid)
        _currentAsteroidsCount--;

      _asteroids[asteroidIndex] = new();

      // Example: removing slot 1 from [A, B, C, empty] leaves [A, C, empty, empty], which keeps
      // active slots contiguous from index 0.
      for (int i = asteroidIndex; i < _asteroids.Length - 1; i++)
      {
        if (!_asteroids[i + 1].Active)
          break;

        _asteroids[i] = _asteroids[i + 1];
        _asteroids[i + 1] = new();
      }

      _asteroids[^1] = new();
    }

    public void ClearAllAsteroids()
    {
      // The loop stops at the first inactive slot and relies on the packed layout.
      for (int i = 0; i < _asteroids.Length; i++)
      {
        if (_asteroids[i].Active)
        {
          UnityEngine.Object.Destroy(_asteroids[i].Instance);
          _asteroids[i] = new();
        }
        else
          break;
      }
    }

    public void ChangeNexusHealth(int change)
    {
      // Example: health 1 with a change of -1 gives 0, and health already at the maximum stays
      // there after a positive change.
      _runtimeState.nexusHealth = Mathf.Clamp(_runtimeState.nexusHealth + change, 0, Settings.StartingNexusHealth);
    }

    public int GetPointsScaledToLoop(int points)
    {
      // The result is truncated toward zero: 15 points at a 1.5 multiplier give 22.
      return (int)(points * LoopPointsMultiplier);
    }

    /// <summary>
    /// Randomly picks N nexuses to target
    /// </summary>
    public void PickRandomNexusesForWave(int randomSeed)
    {
      // Both collections are rebuilt on every call, so they hold only this wave's picks.
      _waveNexuseIds.Clear();
      _nexusBoundsToInstanceId.Clear();

      Random random = new(randomSeed);

      // 1. Pick N Nexuses
      for (int i = 0; i < CurrentWave.NexusesToUse.x; ++i)
      {
        // Draws are independent, so a nexus can be picked twice; it then overwrites its own bounds
        // entry and is listed again.
        ref NexusInstance nexusInstance = ref GetRandomNexusInstanceRef();

        // 2. Collect their renderer/collider bounds for future bound check
        Bounds bounds = new(nexusInstance.gridInfo.GetBounds().center, nexusInstance.gridInfo.GetBounds().max - nexusInstance.gridInfo.GetBounds().min);
        // Grows the bounds by 10% in each dimension around the same centre; for example, 20 units
        // wide becomes 22.
        bounds.size *= 1.1f;
        _nexusBoundsToInstanceId[nexusInstance.commonInfo.myMachineId] = bounds;

        // 3. Register all nexuses to an array, that will be used by the method below
        _waveNexuseIds.Add(nexusInstance.commonInfo.myMachineId);
      }
    }

    public ref NexusInstance GetRandomNexusInstanceRef()
    {
      // Keeps drawing players until one passes every check, so at least one player must own a
      // valid, registered nexus machine or the loop does not end.
      while (true)
      {
        uint nexusId = MultiplayerGameState.instance.RuntimeState.Players[_random.Next(MultiplayerGameState.instance.RuntimeState.Players.Length)].NexusInstanceId;

        if (!MachineManager.Instance.machineRefById.TryGetValue(nexusId, out GenericMachineInstanceRef nexusMachine) || nexusMachine.machineType != MachineTypeEnum.Nexus)
        {
          continue;
        }

        ref NexusInstance nexusInstance = ref nexusMachine.Get<NexusInstance>();

        if (nexusInstance.commonInfo.myMachineId == 0)
        {
          continue;
        }

        // The machine id must match a player found by TryFindPlayer, and that player's nexus id
        // must be non-zero.
        if (!MultiplayerGameState.instance.TryFindPlayer(nexusInstance.commonInfo.myMachineId, out MultiplayerGameState.PlayerState match))
        {
          continue;
        }

        if (match.NexusInstanceId == 0)
        {
          continue;
        }

        if (!nexusMachine.isValid)
        {
          continue;
        }

        return ref nexusInstance;
      }
    }

    public void RegisterAsteroid(AsteroidDefinition asteroidDefinition)
    {
      // TryAdd starts a new type at 1; an existing entry is incremented instead.
      if (_asteroidsPerTypeCountInWave.TryAdd(asteroidDefinition.uniqueId, 1))
        return;

      _asteroidsPerTypeCountInWave[asteroidDefinition.uniqueId]++;
    }
  }
