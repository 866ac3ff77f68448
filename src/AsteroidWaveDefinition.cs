/*
 * A ScriptableObject holding one wave's settings: duration, asteroid cap, reward, gun cooldown
 * modifier, spawn timing curves, nexus count range and the list of asteroid types with their spawn
 * chance and per-type caps. WaveAsteroids.GetMaxAlive scales a type's cap by the live player count
 * read from MultiplayerGameState.
 */
using UnityEngine;

public class AsteroidWaveDefinition : ScriptableObject
{
    [Tooltip("Duration of the wave - all curves will use this for their X axis")]
    public float WaveDuration;

    [Tooltip("Maximum asteroids alive during this wave, new ones will only spawn once others are destroyed.")]
    public int MaxAsteroids;

    [Tooltip("Points rewarded for finishing this wave")]
    public int RewardPoints;
    
    [Tooltip("Modifier to the players' gun cooldown.")]
    public float GunCooldownMultiplier;

    [Space]
    [Tooltip("How fast will asteroids spawn.\nScales using the Spawn Frequency Over Time curve.")]
    public Vector2 TimeBetweenAsteroidsSpawn;
    
    [Tooltip("How often do asteroids spawn over time")]
    public AnimationCurve SpawnFrequencyOverTime;

    [Tooltip("How fast do asteroids move over time")]
    public AnimationCurve SpeedMultiplierOverTime;

    [Space]
    [Tooltip("How many nexuses to use during this wave.\nMin will be clamped to 1 and Max will be clamped to global Nexuses Required")]
    public Vector2Int NexusesToUse;

    [Tooltip("Asteroids to select from during this wave")]
    public WaveAsteroids[] Asteroids;

    public bool FinalWave;
    /// <summary>
    /// Nested wave slots of the game-level WaveDefinition type, each holding a list of wave
    /// settings.
    /// </summary>
    public MultiplayerGameAsteroids.WaveDefinition[] Waves;

    [System.Serializable]
    public struct WaveAsteroids
    {
        public AsteroidDefinition Asteroid;

        [Range(0, 100)]
        public int Chance;
        
        [Tooltip("Maximum asteroids of this type allowed in this wave.\nNote this will apply to spawning this type from ANY source (including kill effect and sub-asteroids).\nIgnored if 0.")]
        public int MaxAlive;
        
        [Tooltip("Addition to Max Alive per player beyond the first.\nSo for two players this will be added once.")]
        public int CoopMaxAlivePerPlayer;

        public int LimitToMinPlayers;
        public int LimitToMaxPlayers;

        /// <summary>
        /// Adds CoopMaxAlivePerPlayer once for each player in the game beyond the first. Example:
        /// MaxAlive 3 with CoopMaxAlivePerPlayer 2 gives 3 for one player and 7 for three.
        /// </summary>
        public int GetMaxAlive()
        {
            // The player count is read from MultiplayerGameState.instance, so this needs a running
            // game state. With an empty Players array the multiplier becomes -1.
            return MaxAlive + CoopMaxAlivePerPlayer * (MultiplayerGameState.instance.RuntimeState.Players.Length - 1);
        }
    }
}
