/*
 * A ScriptableObject asset that describes one kind of asteroid: its visuals, health, lifetime,
 * spawn placement, movement, kill and hit behaviours, sub-asteroids and audio. The nested enums
 * and structs group these settings for the Inspector. GetRandomNetworkSpawnInfo turns the min/max
 * ranges into one concrete spawn record, drawing every random value from a System.Random the
 * caller supplies. It stamps that record with uniqueId, the asset's instance ID, as DefinitionId.
 * KillEffectSettings.DoesMatch compares a kill type reported by the game logic against the
 * configured trigger.
 */
using FMODUnity;
using NaughtyAttributes;
using UnityEngine;

[CreateAssetMenu]
public class AsteroidDefinition : ScriptableObject
{
    [Tooltip("Visuals to spawn in-world for this asteroid")]
    public GameObject Prefab;
    
    [Tooltip("How many hits are required to destroy this asteroid")]
    public int Health;
    
    [Tooltip("If greater than zero - how long after spawning does this asteroid disappear")]
    public float TimeToLive;

    [Tooltip("Whether to show a HUD arrow pointing to this asteroid when it's off screen")]
    public bool ShowHUDArrow;
    
    [Tooltip("Internal only - feel free to write notes about what this \"asteroid\" is to make it easier to manage")]
    [TextArea(3,6)]
    public string InternalInfo;
    
    [Header("Spawning")]
    [Tooltip("Asteroid will spawn a random distance from its target")]
    public Vector2 SpawnDistance;
    [Tooltip("If any of the values is different than 0, once an asteroid is spawned randomly around the target, its Y position will get clamped to a random value between these values.")]
    public Vector2 SpawnHeight;
    
    [Header("Movement")]
    [Tooltip("What does the asteroid target")]
    public ETarget Target;
    
    [Tooltip("What should the asteroid look at")]
    public ERotation Rotation;

    [Tooltip("How fast does this asteroid rotate.\nOnly relevant if Rotation is Random")]
    public float RotationSpeed;
    [Tooltip("How much to tilt the model in its orbit direction.\nOnly relevant if Rotation is Look At Target or Look Forward and the asteroid has orbital speed")]
    public float OrbitalTilt;
    
    [Tooltip("How fast does this asteroid move TOWARDS its target.\nNOTE negative values will make the asteroid move away from its target.")]
    public Vector2 Speed;
    [Tooltip("Direction of orbit around target.")]
    public EOrbitDirection OrbitDirection;

    [Tooltip("How fast does this asteroid move AROUND its target.\nOnly usable if Orbit Direction is not None.")]
    public Vector2 OrbitalSpeed;
    
    [Header("Behaviours")]
    [Tooltip("What happens when this asteroid is killed (or expires)")]
    public KillEffectSettings KillEffect;

    [Tooltip("What happens when this asteroid hit a player")]
    public HitPlayerSettings HitPlayerEffect;
    
    [Tooltip("Which asteroids does this asteroid spawn")]
    public AutoSpawnSetting[] SubAsteroids;
    
    [Tooltip("If True, plays this effect on destruction instead of the default effect")]
    public bool UseDestructionParticleOverride;
    [Tooltip("If Assigned, plays this effect on destruction instead of the default effect")]
    [ShowIf("UseDestructionParticleOverride")]
    public ParticleSystem DestructionParticleOverride;
    
    [Header("Audio")]
    [Tooltip("[Spatial] Played when the asteroid is spawned by a shot.")]
    public EventReference AudioSpawned;
    [Tooltip("[Spatial] Played when the asteroid is destroyed by a shot.\nNOTE if the asteroid has more than one health, it'll only play on the last one.")]
    public EventReference AudioDestroyed;

    public bool IsSpawnedInWave;

    /// <summary>
    /// Checked against the game logic's kill type in KillEffectSettings.DoesMatch, where Expired is
    /// the only kill type treated as a timer kill.
    /// </summary>
    public enum EKillEffectTrigger : int
    {
        OnlyDamage = 0,
        OnlyTimer = 1,
        Always = 2
    }

    public enum EOrbitDirection : byte
    {
        None = 0,
        Clockwise = 1,
        AntiClockwise = 2,
        /// <summary>
        /// Random is never stored in a spawn record; GetRandomNetworkSpawnInfo replaces it with
        /// Clockwise or AntiClockwise at equal odds.
        /// </summary>
        Random = 3
    }

    public enum ERotation : byte
    {
        Random = 0,
        LookForward = 1,
        LookAtTarget = 2
    }

    public enum ETarget : byte
    {
        Nexus = 0,
        Player = 1
    }
    
    [System.Serializable]
    public struct KillEffectSettings
    {
        [Tooltip("When will this kill effect be triggered.\nOnly Damage: Only triggered when the asteroid is destroyed by taking damage from ANY source: Hitting a nexus, hitting a player, getting shot, or killed in an explosion.\nOnly Timer: Only triggered if the asteroid has a Time to Live setting and it's expired.\nAlways: Triggers on both the above conditions")]
        public EKillEffectTrigger EffectTrigger;
        
        [Tooltip("How many points do players get for destroying this asteroid")]
        public int ScoreOnKill;
        [Tooltip("How much to change the nexus health by - this can be negative (damage) or position (heal)")]
        public int NexusHealthChangeOnKill;
        [Tooltip("How much to change the nexus health by - this can be negative (damage) or position (heal)")]
        public int NexusHealthChangeOnHitTarget;
        [Tooltip("Whether to end the wave when this asteroid is destroyed.\nEverything ABOVE THIS SETTING will still happen before the wave is finished.\nEverything BELOW this line will be ignored if the wave is finished.")]
        public bool EndWave;

        [Tooltip("If greater than 0 - destroy all asteroids within this radius")]
        public float KillInRadius;
        
        [Tooltip("If greater than 0 - slow down all asteroids for this number of seconds\n.Applies to both Linear and Orbital speeds.")]
        public float SlowBuffDuration;
        [Tooltip("If Slow Buff Duration is greater than 0, this slowdown will be applied to all asteroids for that duration.\nMultiplier on top of all other multipliers.")]
        public float SlowBuffMultiplier;

        [Tooltip("Whether to spawn these sub-asteroids ONLY when shot by a player.\nIf the asteroid is destroyed by hitting a player or a nexus, or by an aoe, these will not get spawned.\nWILL NOT WORK if Effect Trigger is set to Timer Only.")]
        public bool SpawnOnlyWhenShot;
        
        [Tooltip("Asteroids to spawn when this asteroid is destroyed")]
        public KillSpawnSetting[] Spawn;

        /// <summary>
        /// Checks if a kill type from the game logic's perspective matches this setting's perspective
        /// </summary>
        /// <param name="asteroidKillType">Kill type from the game logic</param>
        public bool DoesMatch(MultiplayerGameLogicAsteroids.EAsteroidKillType asteroidKillType)
        {
            // Always matches every kill type, OnlyDamage matches every kind except Expired, and
            // OnlyTimer matches only Expired. For example, an Expired kill against an OnlyDamage
            // setting returns false.
            return EffectTrigger == EKillEffectTrigger.Always ||
                   (EffectTrigger == EKillEffectTrigger.OnlyDamage && asteroidKillType != MultiplayerGameLogicAsteroids.EAsteroidKillType.Expired) ||
                   (EffectTrigger == EKillEffectTrigger.OnlyTimer && asteroidKillType == MultiplayerGameLogicAsteroids.EAsteroidKillType.Expired);
        }
    }
    
    [System.Serializable]
    public struct AutoSpawnSetting
    {
        [Tooltip("Which asteroid to spawn")]
        public AsteroidDefinition Asteroid;
        [Tooltip("How often to spawn (in seconds)")]
        public float Interval;
        [Tooltip("Speed multiplier to apply to the spawned asteroid")]
        public float SpeedMultiplier;

        public int AutoSpawnNumberMin;
        public Vector2 HorizontalRange;
        public Vector2 VerticalRange;
        public Vector2 LinearSpeed;
    }
    
    [System.Serializable]
    public struct KillSpawnSetting
    {
        [Tooltip("Which asteroid to spawn")]
        public AsteroidDefinition Asteroid;
        [Tooltip("How many asteroids of this type to spawn")]
        public Vector2Int Amount;
        [Tooltip("Spread around the destroyed astroid's position.")]
        public float RandomSpawnSpread;
    }
    
    [System.Serializable]
    public struct HitPlayerSettings
    {
        [Tooltip("If greater than 0, how long to lock the gun of the player that was hit")]
        public float LockGunDuration;
    }

    public int uniqueId
    {
        get
        {
            // Unity instance IDs are unique among loaded objects during one session but are not
            // guaranteed to stay the same between sessions.
            return GetInstanceID();
        }
    }

    /// <summary>
    /// Every value comes from consecutive draws on the same Random. With a seeded Random the same
    /// seed yields the same spawn, but reordering or adding draws changes every later value.
    /// </summary>
    public AsteroidsInfo.AsteroidSpawnInfo GetRandomNetworkSpawnInfo(System.Random random)
    {
        // Each axis is drawn in [-1, 1) and the vector is normalized into a direction, then
        // scaled. For example, SpawnDistance (10, 20) with a draw of 0.25 puts the asteroid 12.5
        // units out.
        Vector3 position = new Vector3((float)random.NextDouble() * 2 - 1, (float)random.NextDouble() * 2 - 1, (float)random.NextDouble() * 2 - 1).normalized * Mathf.Lerp(SpawnDistance.x, SpawnDistance.y, (float)random.NextDouble());

        // The Y override happens after scaling, so an overridden spawn is no longer exactly at the
        // sampled distance.
        if (SpawnHeight.x != 0 || SpawnHeight.y != 0)
            position.y = Mathf.Lerp(SpawnHeight.x, SpawnHeight.y, (float)random.NextDouble());

        // Next(2) returns 0 or 1, mapping to Clockwise or AntiClockwise. Any non-Random setting
        // passes through unchanged.
        EOrbitDirection orbitDirection = OrbitDirection == EOrbitDirection.Random ? (random.Next(2) == 0 ? EOrbitDirection.Clockwise : EOrbitDirection.AntiClockwise) : OrbitDirection;

        // Next(1, int.MaxValue) keeps Id at 1 or above. StartTime uses unscaled time, so
        // Time.timeScale does not shift it. RotationDirection is a yaw of +90 degrees for
        // clockwise, -90 for anticlockwise, and identity when there is no orbit.
        return new AsteroidsInfo.AsteroidSpawnInfo
        {
            Id = random.Next(1, int.MaxValue),
            DefinitionId = uniqueId,
            Health = Health,
            StartTime = Time.unscaledTime,
            Position = position,
            LinearSpeed = Mathf.Lerp(Speed.x, Speed.y, (float)random.NextDouble()),
            OrbitalSpeed = orbitDirection == EOrbitDirection.None ? 0 : Mathf.Lerp(OrbitalSpeed.x, OrbitalSpeed.y, (float)random.NextDouble()),
            RotationDirection = orbitDirection == EOrbitDirection.None ? Quaternion.identity : Quaternion.Euler(0, orbitDirection == EOrbitDirection.Clockwise ? 90 : -90, 0),
        };
    }
}
