/*
 * A ScriptableObject that configures the asteroids multiplayer mode: nexus health and count, the
 * wave loops, co-op and per-loop difficulty scaling, effects, audio and seeds. It overrides three
 * MultiplayerGameData hooks. GetRuntimeState builds a MultiplayerGameLogicAsteroids around this
 * asset. CanCreateGame counts the nexus machines flagged for games against NexusesRequired and
 * formats an error when there are too few. IsNexusValidForGame rejects a nexus that
 * MultiplayerGameState already reports as in a game.
 */
using System.Collections.Generic;
using System.Linq;
using FMODUnity;
using UnityEngine;

[CreateAssetMenu(menuName = "Defines/Multiplayer Games/Asteroids")]
public class MultiplayerGameAsteroids : MultiplayerGameData
{
    [Header("Game Specific Settings")]
    [Tooltip("How many hits can the nexus take before it's game over")]
    public int StartingNexusHealth;
    
    [Tooltip("How many nexuses are required to play this.\nAteroids will choose a random nexus when spawning.")]
    public int NexusesRequired;

    [Header("Error Messages")]
    [Tooltip("Shown when there aren't enough asteroid nexuses selected in the UI.\n{0} - number of nexuses required (see Nexuses Required)")]
    public string ErrorNotEnoughNexuses;

    [Header("Waves Setup")]
    [Tooltip("Countdown to wait before starting a new wave.\nNOT applied to the first wave.")]
    public float TimeBetweenWaves;
    
    [Tooltip("Waves for the first loop")]
    public WaveDefinition[] FirstLoopWaves;

    [Tooltip("Waves for all subsequent loops (2 onwards)")]
    public WaveDefinition[] OtherLoopWaves;

    [Header("Difficulty Curve - Co-op")]
    [Tooltip("Spawn Rate will get faster by this amount for every player over 1.\n0.5 = second player means 50% faster spawn rate, third player 100%, etc.")]
    public float CoopSpawnRateMultiplier;
    [Tooltip("Multiplier for Max Ateroids Count - max asteroids will be multiplied by this amount for every player over 1.")]
    public float CoopMaxAsteroidsMultiplier;
    
    [Header("Difficulty Curve - Loops")]
    [Tooltip("When finishing the last wave, which wave to go back to (index in the above array)")]
    public int LoopStartWave;
    [Tooltip("Asteroids move speed multiplier per loop. 1 = each loop things will increase by 100%.\nAsteroid Speed = Wave Spawn Speed * ( Loop Speed Multiplier * Current Loop )")]
    public float LoopSpeedMultiplier;
    [Tooltip("Asteroids spawn rate multiplier per loop. 1 = each loop things will increase by 100%.\nSpawn Rate = Spawn Rate * ( Loop Spawn Rate Multiplier * Current Loop )")]
    public float LoopSpawnRateMultiplier;
    [Tooltip("Reward points multiplier per loop. 1 = each loop things will increase by 100%.\nReward Points = Reward Points * ( Loop Points Multiplier * Current Loop )")]
    public float LoopPointsMultiplier;

    [Header("Effects")]
    public ParticleSystem AsteroidDestroyedParticles;

    public PerlinScreenShake.ScreenShakeSettings AsteroidDestroyedScreenShake;
    public PerlinScreenShake.ScreenShakeSettings AsteroidHitNexusScreenShake;

    [Header("Audio")] 
    public AudioSettings Audio;

    public AsteroidWaveDefinition[] Waves;
    public List<AsteroidDefinition> Asteroids;
    public int MaximumAsteroidsOnScreenAndInWaves;
    public bool SpawnAsteroidsInsideWaves;
    public bool UseRandomSeeds;
    public int randomSeed;
    public int wavesRandomSeed;
    public bool DoUnlockPickups;
    public string FastReelPickup;
    public bool KillPlayerOnEnemyShotHit;
    public int FriendlyFireChangeScore;
    public AnimationCurve PointsMultiplierPerLoop;
    public float MaxAsteroidCountPerLoopChange;
    
    [System.Serializable]
    public struct AudioSettings
    {
        public EventReference NexusHit;
        public EventReference NexusLowHealth;
        public EventReference NexusDestroyed;

        public EventReference WaveCountdownStart;
        
        public EventReference WaveStart;
    }
    
    public enum EAsteroidType
    {
        Normal = 0,     // Default asteroid type - affected by unlocks/powerups
        Big = 1,        // Scaled-up asteroids that don't use powerups. 
        BigPiece = 2    // Normal-sized asteroids that are affected by powerups (the pieces that are spawned by Big asteroids).
    }

    /// <summary>
    /// One wave slot in a loop. Its Waves list holds the alternative AsteroidWaveDefinitions that
    /// can be chosen for that slot.
    /// </summary>
    [System.Serializable]
    public struct WaveDefinition
    {
        [Tooltip("Only used in the Editor to identify the array element")]
        [SerializeField]
        public string _id;
        
        [Tooltip("List of wave settings to randomly choose from for this wave")]
        public List<AsteroidWaveDefinition> Waves;
    }
    
    /// <summary>
    /// Creates a game logic instance using the current settings of this game.
    /// </summary>
    public override MultiplayerGameLogic GetRuntimeState()
    {
        // The logic receives this asset itself, so it uses the settings as they are at the moment
        // the game is created.
        return new MultiplayerGameLogicAsteroids(this);
    }

    public override bool CanCreateGame(out string errorMessage)
    {
        // The && short-circuits, so Get<NexusInstance>() is only called on machines whose type is
        // Nexus. Only those flagged isUsedForGames are counted.
        int nexusesSelected = MachineManager.Instance.machineRefById.Values.Count(machine => machine.machineType == MachineTypeEnum.Nexus && machine.Get<NexusInstance>().isUsedForGames);
        // For example, with NexusesRequired 2 and one nexus selected, {0} becomes 2 and the
        // message is returned. Otherwise errorMessage is null.
        errorMessage = nexusesSelected < NexusesRequired ? string.Format(ErrorNotEnoughNexuses, NexusesRequired) : null;
        // The error message is the single source of truth, so the result is true exactly when no
        // message was produced.
        return errorMessage == null;
    }
    
    public override bool IsNexusValidForGame(ref NexusInstance nexusInstance)
    {
        // The nexus is passed by ref straight through to MultiplayerGameState, and this returns
        // true only when that check finds it is not already in a game.
        return !MultiplayerGameState.instance.IsNexusInGame(ref nexusInstance);
    }
}
