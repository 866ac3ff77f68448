/*
 * Manages the asteroid mode's wave state machine and its synchronisation. RuntimeState is
 * serialised with JsonUtility into the shared game state's GameData by SetState, and it is
 * returned by GetCustomGameStateData. Clients apply incoming copies through
 * FromCustomGameStateData or ApplyDelta, which call SetState on a state change before overwriting
 * the whole struct. FinishWave advances the wave index and loop counter and enters BetweenWaves.
 * StartNextWave chooses a wave definition not yet played this loop and enters InWave, or ends the
 * game.
 */
using System;
using Mirror;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = System.Random;

public partial class MultiplayerGameLogicAsteroids : MultiplayerGameLogic
  {
    public event AsteroidShot OnAsteroidShot;

    public delegate void AsteroidShot(AsteroidInstance asteroidInstance, int points, uint shooterId);

    [System.Serializable]
    public struct RuntimeState
    {
      /// <summary>
      /// Tick fields hold times truncated to whole seconds, so state timings have one-second
      /// resolution.
      /// </summary>
      public EState state;
      public int currentWaveIndex;
      public int currentWaveDefinitionIndex;
      public int currentWaveDisplay;
      public int loopNumber;

      public int nexusHealth;
      public int score;

      public int stateStartTick;
      public int stateEndTick;
      public int lastWaveAsteroidSpawnTick;
      public int slowdownEndTick;
      public float slowdownMultiplier;

      /// <summary>
      /// Removals carried to clients inside the serialised state until
      /// UpdateRuntimeStateWithAsteroids empties the list.
      /// </summary>
      public List<AsteroidRemovedInfo> removedAsteroids;
    }

    public enum EState
    {
      None,
      InWave,
      BetweenWaves,
      GameOver
    }

    public override string GetCustomGameStateData()
    {
      return JsonUtility.ToJson(_runtimeState);
    }

    public void UpdateRuntimeStateWithAsteroids()
    {
      _runtimeState.removedAsteroids.Clear();
    }

    public override void FromCustomGameStateData(string state)
    {
      RuntimeState runtimeStateNew = JsonUtility.FromJson<RuntimeState>(state);

      // SetState runs first so its local side effects happen, then the received struct replaces
      // every field, including the ticks SetState just computed.
      if (runtimeStateNew.state != _runtimeState.state)
      {
        SetState(runtimeStateNew.state);
      }

      _runtimeState = runtimeStateNew;
    }

    public void ApplyDelta(ref RuntimeState runtimeStateNew)
    {
      // The host owns the authoritative state, so deltas are ignored there.
      if (NetworkServer.active)
        return;

      if (runtimeStateNew.state != _runtimeState.state)
      {
        SetState(runtimeStateNew.state);
      }

      _runtimeState = runtimeStateNew;
    }

    public void SetState(EState state)
    {
      _runtimeState.state = state;
      // Update compares stateEndTick with network time to advance. Example: entering InWave at 100
      // s with a WaveDuration of 45 gives a stateEndTick of 145.
      _runtimeState.stateStartTick = (int)((double)NetworkTime.localTime);

      if (state == EState.None)
      {
        _runtimeState.stateEndTick = 0;
      }
      else if (state == EState.InWave)
      {
        // Resetting the spawn tick makes the first wave asteroid wait a full spawn gap.
        _runtimeState.lastWaveAsteroidSpawnTick = _runtimeState.stateStartTick;
        _runtimeState.stateEndTick = (int)((double) NetworkTime.localTime + CurrentWave.WaveDuration);
      }
      else if (state == EState.BetweenWaves)
      {
        _runtimeState.stateEndTick = (int)((double)NetworkTime.localTime + Settings.TimeBetweenWaves);
      }
      else if (state == EState.GameOver)
      {
        _runtimeState.stateEndTick = 0;
      }

      // The serialised state is pushed to the shared game state and marked dirty so clients
      // receive the change.
      MultiplayerGameState.instance._gameRuntimeState.GameData = JsonUtility.ToJson(_runtimeState);
      MultiplayerGameState.instance.SetDirty();
    }

    public void FinishWave()
    {
      Debug.LogError("FinishWave");
      ++_runtimeState.currentWaveDisplay;
      ++_runtimeState.currentWaveIndex;

      SetState(EState.BetweenWaves);

      // Example: with 3 waves in the definition, the index reaching 3 raises loopNumber by one and
      // restarts the index at 0.
      if (_runtimeState.currentWaveIndex >= CurrentWaves.Length)
      {
        ++_runtimeState.loopNumber;
        _runtimeState.currentWaveIndex = 0;
      }

      _currentAsteroidsCount = 0;

      // Iterating the span by ref writes health back into the shared players array in place.
      foreach (ref MultiplayerGameState.PlayerState multiplayerPlayer in MultiplayerGameState.instance.RuntimeState.Players.AsSpan())
      {
        if (multiplayerPlayer.Health > 0)
        {
          if (multiplayerPlayer.Health <= 0)
          {
            multiplayerPlayer.Health = 1;
          }

          multiplayerPlayer.Health = 1;
        }
      }

      ClearAllAsteroids();
    }

    public void StartNextWave()
    {
      // Every player, dead or alive, ends up at 1 health before the wave, and the shared state is
      // marked dirty for each one.
      foreach (ref MultiplayerGameState.PlayerState multiplayerPlayer in MultiplayerGameState.instance.RuntimeState.Players.AsSpan())
      {
        if (multiplayerPlayer.Health <= 0)
        {
          // Reset only the fully dead players
          multiplayerPlayer.Health = 1;
        }

        multiplayerPlayer.Health = 1;

        MultiplayerGameState.instance.SetDirty();
      }

      // Reset for each wave, so TotalGameTime counts from the latest wave start.
      _gameStartTick = (int)(double)NetworkTime.localTime;

      // The starting definition rotates with the loop. Example: with 4 definitions, loop 5 starts
      // at index 1.
      _runtimeState.currentWaveDefinitionIndex = _runtimeState.loopNumber % Settings.Waves.Length;
      {
        bool reachedEnd = false;
        int initialTarget = _runtimeState.currentWaveDefinitionIndex;

        // Steps forward and wraps at the end. Returning to the start index begins a new loop from
        // index 0 and clears the played set. If reachedEnd is already set when another step is
        // taken, the game ends instead.
        while (_waveDefinitionsPlayedThisLoop.Contains(_runtimeState.currentWaveDefinitionIndex))
        {
          ++_runtimeState.currentWaveDefinitionIndex;

          if (_runtimeState.currentWaveDefinitionIndex >= Settings.Waves.Length)
          {
            _runtimeState.currentWaveDefinitionIndex = 0;
          }

          if(_runtimeState.currentWaveDefinitionIndex == initialTarget || reachedEnd)
          {
            if (reachedEnd)
            {
              SetState(EState.GameOver);
              return;
            }
            else
            {
              _runtimeState.currentWaveDefinitionIndex = 0;
              ++_runtimeState.loopNumber;
              reachedEnd = true;

              _waveDefinitionsPlayedThisLoop.Clear();
            }
          }
        }
      }
      _asteroidsPerTypeCountInWave.Clear();

      SetState(EState.InWave);

      // Marking the definition as played makes later calls in this loop move past it.
      _waveDefinitionsPlayedThisLoop.Add(_runtimeState.currentWaveDefinitionIndex);
    }
  }
