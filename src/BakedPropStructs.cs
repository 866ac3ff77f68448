/*
 * Serializable data structs that hold baked settings for machine lights, colliders, audio,
 * particles and ports. Each struct carries an isStatic flag and an integer matrixIndex, and the
 * particle struct adds per-instance arrays of both.
 */
using UnityEngine;
using UnityEngine.Rendering;
using PropStreaming;

[System.Serializable]
public struct BakedMachineLightData
{
    public bool isStatic;
    public bool isParamsStatic;
    public int matrixIndex;

    public bool useUnityLight;
    public bool isSpotLight;

    public float angle;

    public bool useCookie;
    public Texture cookie;

    public Color color;
    public float intensity;
    public float range;

    public bool useFastLight;
    public float rangeMultiplier;
    public float intensityMultiplier;
    public float minRange;
    public float maxRange;

    /// <summary>
    /// NonSerialized: cookieID is not stored with the baked data, so its value exists only at
    /// runtime and starts at 0.
    /// </summary>
    [System.NonSerialized]
    public int cookieID;
}

[System.Serializable]
public struct BakedColliderData
{
    public bool isStatic;
    public int matrixIndex;

    public string colliderTag;
    public int colliderLayer;
    public bool isTrigger;

    public MachineColliderManager.ColliderType colliderType;
    public Vector3 colliderOffset;
    public Vector3 colliderSize;

    public float colliderRadius;
    public float colliderHeight;
    public int colliderDirection;

    public Mesh mesh;

    public bool hasSound;
    public SoundType soundType;

    public bool hasMenuInteractable;
    public bool hasInventoryInteractable;
    public bool hasExplosiveInteractable;
    public bool hasGenericInteractable;
}

[System.Serializable]
public struct BakedAudioData
{
    public FMODUnity.EventReference eventReference;
    public bool isStatic;
    public int matrixIndex;

    public float range;

    public bool randomizePitch;
    /// <summary>
    /// NaughtyAttributes shows this field only while randomizePitch is true; AllowNesting is needed
    /// for that attribute to work inside a nested serialized struct.
    /// </summary>
    [NaughtyAttributes.ShowIf("randomizePitch"), NaughtyAttributes.AllowNesting]
    public float pitchRandomRange;

    /// <summary>
    /// Also gated on randomizePitch in the inspector; hiding it there does not change the stored
    /// value.
    /// </summary>
    [NaughtyAttributes.ShowIf("randomizePitch"), NaughtyAttributes.AllowNesting]
    public float playDelay;
}

[System.Serializable]
public struct BakedMachineParticleData
{
    public bool isStatic;
    public int matrixIndex;

    /// <summary>
    /// Per-instance counterparts of isStatic and matrixIndex, kept as two separate arrays.
    /// </summary>
    public bool[] instanceStatics;
    public int[] instanceMatrixIndices;

    [System.Serializable]
    public struct BakedChildParticleData
    {
        public ParticleSystem ps;

        public Vector3 localPos;
        public Quaternion localRot;
        public Vector3 localScale;

        public int parentIndex;

        public bool useSubEmitters;
        public int[] subEmitterIndices;

        public bool useCrossRefCollision;
        public int collisionSystemIndex;
        public int collisionChildIndex;
    }

    public BakedChildParticleData[] childParticleData;

    public NestedParticleSystem nestedParticleSystemPrefab;
    public GameObject particleSystemPrefab;
}

[System.Serializable]
public struct BakedPortData
{
    public bool isStatic;
    public int matrixIndex;

    public int indexAmongSubType;
    public PortType portType;

    /// <summary>
    /// The port offset is stored as a full 4x4 matrix rather than as a separate position and
    /// rotation.
    /// </summary>
    public Matrix4x4 offsetMat;
}
