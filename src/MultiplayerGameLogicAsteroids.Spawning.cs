/*
 * Runs host-side asteroid spawning and player collisions, and builds asteroid slots from network
 * spawn data. During a wave, Host_UpdateAsteroidSpawning spaces spawns by a gap that follows the
 * wave's frequency curve and the player count, and caps live wave asteroids. Each spawn picks a
 * definition by weighted chance in GetAsteroidToSpawn, randomises a spawn record with the seeded
 * generator, lets a callback edit it and queues it as a network action.
 * SpawnAsteroidsFromNetworkInfo turns received records into instances in the first free slot and
 * skips ids it already knows.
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
    public void UpdateAsteroidsBehaviour(float dt)
    {
      // Stops at the first slot without a definition, following the packed layout.
      for (int i = 0; i < _asteroids.Length; ++i)
      {
        if (_asteroids[i].AsteroidDefinition == null)
          break;

        if (!_asteroids[i].DoesOrbit)
        {
          // A linear asteroid checks for players only once it is within about 14.1 units of its
          // Position, a squared distance of 200.
          if ((_asteroids[i].Instance.transform.position - _asteroids[i].Position).sqrMagnitude > 200)
          {

          }
          else
          {
            // Radius-10 overlap limited to physics layer 25 by the mask 1 << 25.
            Collider[] colliders = Physics.OverlapSphere(_asteroids[i].Instance.transform.position, 10, 1 << 25);

            foreach (Collider collider in colliders)
            {
              NetworkedPlayer multiplayerPlayer = collider.GetComponentInParent<NetworkedPlayer>();

              if (!multiplayerPlayer)
                continue;

              if (!MultiplayerGameState.instance.TryGetPlayerStateById(multiplayerPlayer.netId, out MultiplayerGameState.PlayerState playerState))
                continue;

              // Dead players are ignored, so the asteroid passes through them.
              if (playerState.Health <= 0)
                continue;

              OnAsteroidHitPlayer(i, multiplayerPlayer.netId);

              // Returning after the first hit means at most one asteroid hits a player per frame,
              // and no loop runs over the array after the removal shifts it.
              return;
            }
          }
        }
      }
    }

    public void Host_UpdateAsteroidSpawning()
    {
      if (!Settings.SpawnAsteroidsInsideWaves)
        return;

      // A spawn needs a positive gap, room under the cap and enough time since the last spawn; any
      // failed check leaves the spawn to a later frame.
      float timeBetweenAsteroids = GetCurrentTimeBetweenAsteroids();

      if (timeBetweenAsteroids <= 0)
        return;

      if (_currentAsteroidsCount >= GetCurrentMaxAliveAsteroids())
        return;
      
      if (TimeSinceLastAsteroidSpawn < timeBetweenAsteroids)
      {
        return;
      }

      // The spawn tick is stored in whole seconds, and TimeSinceLastAsteroidSpawn also truncates
      // the current time, so the gap check moves in one-second steps.
      _runtimeState.lastWaveAsteroidSpawnTick = (int)Time.unscaledTimeAsDouble;
      
      Host_SendSpawnWaveAsteroidNetworkAction();
      
      _currentAsteroidsCount++;
    }

    public float GetCurrentTimeBetweenAsteroids()
    {
      // Lerps between the wave's minimum and maximum by the curve at the wave's progress, scales
      // by the loop factors and divides by players minus one. Example: a range of 2 to 6 with a
      // curve value of 0.5 gives 4, and with SpawnRateMultiplier 0.5 and 3 players, 4 × 0.5 / 2 =
      // 1 second. With one player the divisor is zero, a positive gap becomes infinite, and the
      // time check never passes.
      return Mathf.Lerp(CurrentWave.TimeBetweenAsteroidsSpawn.x, CurrentWave.TimeBetweenAsteroidsSpawn.y, CurrentWave.SpawnFrequencyOverTime.Evaluate(NormalisedWaveTime)) * SpawnRateMultiplier / (MultiplayerGameState.instance.RuntimeState.Players.Length - 1);
    }

    public int GetCurrentMaxAliveAsteroids()
    {
      // Example: MaxAsteroids 10 at a multiplier of 0.35 gives 3 after truncation; the result is
      // never below 1.
      return (int)Mathf.Max(1, CurrentWave.MaxAsteroids * MaxAsteroidCountMultiplier);
    }

    public void Host_SendSpawnWaveAsteroidNetworkAction()
    {
      // The roll spans the total Chance of the wave's asteroids and uses _wavesRandom, not the
      // generator that randomises spawn details.
      Host_SendSpawnAsteroidNetworkAction(
        GetAsteroidToSpawn(CurrentWave.Asteroids, (float)_wavesRandom.NextDouble() * CurrentWave.Asteroids.Sum((asteroid) => asteroid.Chance)), 
        (int spawnAsteroidIndex, ref AsteroidSpawnInfo spawnInfo) => spawnInfo.IsWaveAsteroid = true);
    }

    public void Host_SendSpawnAsteroidNetworkAction(AsteroidDefinition asteroidDefinition, AsteroidInfoDelegate spawnModifier = null)
    {
      if (asteroidDefinition == null)
        throw new Exception("Asteroid definition does not exist!");

      // Spawn details are drawn with the seeded _random, then the optional modifier edits them in
      // place.
      AsteroidsInfo.AsteroidSpawnInfo asteroidSpawnInfo = asteroidDefinition.GetRandomNetworkSpawnInfo(_random);

      spawnModifier?.Invoke(_currentAsteroidsCount, ref asteroidSpawnInfo);

      // Each action carries one spawn record along with the current runtime state.
      AsteroidsAction asteroidSpawnInfoAction = new()
      {
        info = new() { asteroids = new[] { asteroidSpawnInfo }, runtimeState = _runtimeState }
      };

      NetworkLibrary.Host_AddAction(asteroidSpawnInfoAction);
    }

    public void Host_SendSpawnAsteroidNetworkAction(List<AsteroidDefinition> asteroidDefinitions, AsteroidInfoDelegate spawnModifier = null)
    {
      if (asteroidDefinitions == null)
        throw new Exception("Asteroid definition does not exist!");

      if (asteroidDefinitions.Count <= 0)
        throw new Exception("Asteroid definitions has zero items!");

      // Picks one definition uniformly from the list.
      Host_SendSpawnAsteroidNetworkAction(asteroidDefinitions[_random.Next(asteroidDefinitions.Count)], spawnModifier);
    }
    
    public void SpawnAsteroidsFromNetworkInfo(AsteroidsInfo info)
    {
      for (int i = 0; i < info.asteroids.Length; i++)
      {
        // Check if we already have this asteroid
        if (_asteroidIdsToIndexes.TryGetValue(info.asteroids[i].Id, out _))
          continue;
        
        if (!TryGetAsteroidDefinition(info.asteroids[i].DefinitionId, out AsteroidDefinition asteroidToSpawn))
          throw new Exception($"Can't find asteroid with unique id {info.asteroids[i].DefinitionId} asset file.");
        
        GameObject instance = null;
        
        // The host always creates a GameObject, but a client does so only once
        // ClientAsteroidsSpawned is set; otherwise the slot is filled with no instance.
        if (NetworkServer.active || MultiplayerGameState.instance.ClientAsteroidsSpawned)
        {
          instance = UnityEngine.Object.Instantiate(asteroidToSpawn.Prefab, asteroidToSpawn.Prefab.transform.parent, true);
          instance.layer = _asteroids.Length < 25 ? 11 : 10;
          instance.GetComponent<Asteroid>().Renderer.enabled = false;
        }

        int newIndex = 0;

        // Finds the first slot with no definition; when every slot is taken, the record is dropped
        // and any new instance is destroyed.
        while (newIndex < _asteroids.Length && _asteroids[newIndex].AsteroidDefinition != null)
          ++newIndex;

        if (newIndex >= _asteroids.Length)
        {
          if (instance != null)
            UnityEngine.Object.Destroy(instance);

          continue;
        }

        _asteroids[newIndex].FromNetworkInfo(info.asteroids[i], asteroidToSpawn, instance);
        _asteroids[newIndex].Collider = instance != null ? instance.GetComponent<Collider>() : null;

        // Travel time is inversely proportional to speed; for example, a LinearSpeed of 1000 gives
        // 3000 seconds.
        _asteroids[newIndex].SecondsToHitTarget = 3000000 / _asteroids[newIndex].LinearSpeed;
        // Network health is scaled to a tenth and truncated, so 25 becomes 2.
        _asteroids[newIndex].Health = (int)(_asteroids[newIndex].Health * 0.1f);

        _asteroidIdsToIndexes.Add(_asteroids[newIndex].Id, newIndex);
      }

      if (Asteroids.Length > 80)
      {
        Debug.Log("MAX ASTEROIDS LIMIT!!!" + Asteroids.Length);
      }
      // Set on the host, or on a client whose slot array has at least four slots.
      MultiplayerGameState.instance.ClientAsteroidsSpawned = NetworkServer.active || _asteroids.Length >= 4;
    }
    
    public bool TryGetAsteroidDefinition(int uniqueId, out AsteroidDefinition asteroidDefinition)
    {
      return _asteroidUniqueIdsToDefinitions.TryGetValue(uniqueId, out asteroidDefinition);
    }

    public int GetNumberOfAsteroidsAlivePerType(AsteroidDefinition asteroidDefinition)
    {
      // Returns 0 for a type not spawned this wave.
      return _asteroidsPerTypeCountInWave.TryGetValue(asteroidDefinition.uniqueId, out int count) ? count : 0;
    }

    public void RegisterAsteroidSpawn(AsteroidDefinition asteroidDefinition)
    {
      if (_asteroidsPerTypeCountInWave.TryAdd(asteroidDefinition.uniqueId, 1))
        return;

      ++_asteroidsPerTypeCountInWave[asteroidDefinition.uniqueId];
    }

    public AsteroidDefinition GetAsteroidToSpawn(AsteroidWaveDefinition.WaveAsteroids[] asteroids, float randomValue)
    {
      // Adds up Chance entry by entry and picks the first entry that passes its limits once the
      // running total reaches randomValue. Example: chances 2, 3 and 5 with a randomValue of 4.2
      // pick the second entry. A skipped entry still adds its chance, so the roll falls to a later
      // eligible entry. If nothing is picked, the last entry is returned whatever its limits.
      float currentChance = 0;
      
      for (int i = 0; i < asteroids.Length; i++)
      {
        currentChance += asteroids[i].Chance;

        int? count = null;
        
        if (asteroids[i].LimitToMinPlayers > 0)
        {
          // The count is the number of distinct wave-spawned definition types seen this wave,
          // capped at the player count, computed once and reused by the max check.
          count ??= Math.Min(_asteroidsPerTypeCountInWave.Count((pair) => _asteroidUniqueIdsToDefinitions[pair.Key].IsSpawnedInWave), MultiplayerGameState.instance.RuntimeState.Players.Length);
          
          // LimitToMinPlayers above the count skips the entry, and LimitToMaxPlayers skips it once
          // the count reaches the limit.
          if (asteroids[i].LimitToMinPlayers > count)
          {
            continue;
          }
        }
        
        if (asteroids[i].LimitToMaxPlayers > 0)
        {
          count ??= Math.Min(_asteroidsPerTypeCountInWave.Count((pair) => _asteroidUniqueIdsToDefinitions[pair.Key].IsSpawnedInWave), MultiplayerGameState.instance.RuntimeState.Players.Length);
          
          if (asteroids[i].LimitToMaxPlayers <= count)
          {
            continue;
          }
        }
        
        if (asteroids[i].MaxAlive > 0)
        {
          int numberOfAsteroidsAlive = GetNumberOfAsteroidsAlivePerType(asteroids[i].Asteroid);

          // MaxAlive only switches the cap on; the value compared comes from GetMaxAlive.
          if (numberOfAsteroidsAlive >= asteroids[i].GetMaxAlive())
          {
            continue;
          }
        }

        if (randomValue <= currentChance)
        {
          return asteroids[i].Asteroid;
        }
      }

      return asteroids[^1].Asteroid;
    }    
  }
