/*
 * Asset describing a group of placement passes. Each option chooses what to place and how many,
 * using either a fixed count or a density multiplier. Each option also sets how its colliders
 * interact with those of earlier passes, its own pass and later passes. An option can also name an
 * origin to scatter objects around within a distance range. The collision flags refer to previous
 * and future options, so the order of the placementOptions array matters.
 */
using System;
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Serialization;

[Serializable]
[CreateAssetMenu(fileName = "Spawn Group", menuName = "Spawn Group", order = 0)]
public class SpawnGroup : ScriptableObject
{
    public PlacementOption[] placementOptions;

    [Serializable]
    public class PlacementOption
    {
        public string name;

        [Expandable]
        public PlacementDefinition placementDefinition;
        [FormerlySerializedAs("ignoreIncomingCollisions"), Tooltip("Don't place decorations that would collide with " +
                                                                   "decorations placed by a previous placement option")]
        public bool ignorePastColliders;
        [FormerlySerializedAs("ignoreIncomingCollisions"), Tooltip("Don't place decorations that would collide with " +
                                                                   "decorations placed by this placement option")]
        public bool ignorePresentColliders;
        [FormerlySerializedAs("ignoreOutgoingCollisions"), Tooltip("Don't allow future decorations that would collide " +
                                                                    "with decorations placed by this placement option")]
        public bool ignoreFutureColliders;

        /// <summary>
        /// The inspector shows fixedSpawnRate when this is set and density otherwise, so only one
        /// of the two is edited at a time.
        /// </summary>
        public bool useFixedSpawnRate;
        [AllowNesting, ShowIf(nameof(useFixedSpawnRate)), Tooltip("How many objects to place")]
        public int fixedSpawnRate;
        [AllowNesting, HideIf(nameof(useFixedSpawnRate)), Tooltip("Multiplier on how many objects to place")]
        public float density;

        /// <summary>
        /// Hidden from the inspector but still serialized.
        /// </summary>
        [HideInInspector] public bool useThrowDistance;
        [Tooltip("The origin of the throw distance, if any")]
        public ThrowDistanceOrigin throwDistanceOrigin;
        public int throwOriginIndex;

        [ShowIf("ThrowDistanceIsPlacement"), Dropdown("GetValidPlacementNames"), Tooltip("Which element name to use as the origin of throws")]
        public string throwOrigin;
        /// <summary>
        /// Defaults to a range of 2 to 6 on a slider limited to 0 to 10.
        /// </summary>
        [AllowNesting, ShowIf("ThrowDistanceIsActive"), MinMaxSlider(0f,10f), Tooltip("Minimum and maximum range to place objects around the throw origin")]
        public Vector2 throwDistanceRange = new Vector2(2f, 6f);
        [AllowNesting, ShowIf("ThrowDistanceIsActive"), FormerlySerializedAs("throwDistanceStrength"), Tooltip("Exponent controlling distribution of distances around the throw origin")]
        public float throwDistanceFalloff = 1f;
        [AllowNesting, ShowIf("ThrowDistanceIsMaterial"), Tooltip("What voxel material to place objects near")]
        public VoxelMaterial material;

        /// <summary>
        /// Hidden but serialized, so this SpawnGroup reference is saved with the asset.
        /// </summary>
        [HideInInspector] public SpawnGroup parentGroup;
        /// <summary>
        /// NonSerialized and not initialised here, so it is null until some code assigns a list,
        /// and it is never saved.
        /// </summary>
        [NonSerialized] public List<GameObject> placed_objects;

        public int foundThrowIndex;
    }

    public enum ThrowDistanceOrigin
    {
        None,
        Placement,
        Center,
        Material,
        Walls,
    }
}
