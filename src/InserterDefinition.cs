/*
 * Declares the inserter's per-instance state as a serializable struct and its shared,
 * inspector-set configuration as a MachineDefinition class. The struct holds the arm's cycle
 * state, what it is holding, and references to the containers it takes from and gives to. It also
 * holds fuel for burner types and the ref accessors generic machine code uses to reach its common,
 * grid and power info. The definition carries inspector settings with lower bounds and a save-data
 * shape for arm, held stack, filter and fuel. It also holds a static table from arm state to the
 * sound played.
 */
using UnityEngine;
using Mirror;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System;

[Serializable]
public partial struct InserterInstance : IMachineInstance<InserterInstance, InserterDefinition> {
    /// <summary>
    /// Each accessor returns a reference into the instance passed in, not a copy, so generic
    /// machine code can change these blocks in place on the stored struct.
    /// </summary>
    public ref CommonMachineInfo GetCommonInfoRef(ref InserterInstance inst) => ref inst.commonInfo;
    public ref GridInfo GetGridInfoRef(ref InserterInstance inst) => ref inst.gridInfo;
    public ref PowerInfo GetPowerInfoRef(ref InserterInstance inst) => ref inst.powerInfo;

    public enum ArmState { WaitingToGive, SwingingToTake, WaitingToTake, SwingingToGive }
    public enum InserterSound { None, Retract, Rotate, Extend }
    [Serializable] public class InserterSoundTiming { public float rotateSoundTime; public float extendSoundTime; }

    /// <summary>
    /// Base stack cap for stack inserters; maxStackSize uses the same value 3 before adding the
    /// per-machine bonus.
    /// </summary>
    public const int DEFAULT_STACK_SIZE = 3;

    public GridInfo gridInfo;
    public PowerInfo powerInfo;

    public CommonMachineInfo commonInfo;

    public InserterDefinition _myDef;
    
    #region Unique Data

    public bool isStack; //whether this inserter can take multiple resources at once (doesn't specify cap)
    public bool isFilter; //whether this inserter needs a provided resource to function
    public int armLength; //how many grids away we sample remote container from
    public float cyclesPerMinute;
    public bool isBurner;
    public bool isInfinite;
    public InserterSoundTiming rotateToGiveSoundTiming;
    public InserterSoundTiming rotateToTakeSoundTiming;

    public float fuelLeft;

    public bool hasTakeObj; // to avoid weird refreshing, good to store this too
    public bool takeObjIsConveyor;
    public IMachineInstanceRef takeResourceContainer; // pull from this
    public int takePortNumber;

    public bool hasGiveObj;
    public bool giveObjIsConveyor;
    public IMachineInstanceRef giveResourceContainer; //push to this
    public GenericMachineInstanceRef DEBUG_giveResourceContainer;
    public int givePortNumber;

    public ResourceInfo currentFuelInfo;
    public bool hasFuel;

    public Vector3Int[] connectionSpots;
    public bool hasRegisteredConnections;

    /// <summary>
    /// Zero means nothing is held, since isHoldingResource tests exactly this against 0.
    /// </summary>
    public int currentHeldResType;
    public int currentHeldStackCount;

    public float animState; //arm progress (0 to 1)
    public ArmState armState; //whether arm is currently engaged with source or target (after extending). It may undergo extension animation afterwards.

    public InserterSound queuedSound;

    public int filterType;
    public bool needRefreshConnections;
    public int resourceGivenThisFrame;
    public int resourceTakenThisFrame;

    #endregion

    #region Save Data/Runtime Setup/Etc --DEVS-- these are things that stay constant, are loaded at runtime, etc

    public InserterDefinition myDef { get => this._myDef; set => this._myDef = value; }

    public FunctionContainerForMachineInstance<InserterInstance> funcStruct { get; }

    #endregion

    #region Simulation And Networking Data


    public GridInfo GetMyGridInfo() => gridInfo;
    public void SetMyGridInfo(GridInfo newGridInfo) => gridInfo = newGridInfo;
    #endregion

    #region Function Calls
    public int numInventories => 1;

    public void SetGameObjReference(GameObject obj) { }

    public bool isHoldingResource { get => currentHeldResType != 0; }
    /// <summary>
    /// Non-stack inserters carry one item at a time, and stack inserters get 3 plus
    /// commonInfo.additionalStackSize; for example, additionalStackSize 2 gives a cap of 5. isStack
    /// here is the instance's field, not the definition's.
    /// </summary>
    public int maxStackSize => isStack ? 3 + commonInfo.additionalStackSize : 1;

    #endregion
    #region Misc
    #region In-Process Utilities

    /// <summary>
    /// Both wrappers pass the struct itself by reference to their overloads, so any change those
    /// overloads make lands on this instance rather than on a copy.
    /// </summary>
    public List<ResourceStack> TakeAll() { return TakeAll(ref this); }

    public List<ResourceStack> PeekResourcesToTake() { return PeekResourcesToTake(ref this); }

    #endregion    
    #endregion
}

// -------------------------------------------
// Definition
// -------------------------------------------
public class InserterDefinition : MachineDefinition<InserterInstance, InserterDefinition> {

    /// <summary>
    /// Serializable extra state saved for an inserter: its filter, arm progress and phase, held
    /// resource id and stack count, and burner fuel.
    /// </summary>
    [Serializable] public class ExtraInserterSaveData {
        public int filterId;

        //from Inserter

        public float animState;
        public InserterInstance.ArmState armState;

        public int resId;
        public int stack;

        // Fuel
        public int fuelId;
        public float fuelLeft;
    }

    /// <summary>
    /// Values grouped under runtimeSettings: cycle speed, the stack flag and the stack bonus.
    /// </summary>
    public struct InserterOverrideSettings {
        public float cyclesPerMinute;
        public bool isStack;
        public int additionalStackSize;
    }

    [Header("Inserter Settings")]
    public bool isStack;
    public bool isFilter;
    public bool isInfinite;
    public InserterVisuals visualsPrefab;
    /// <summary>
    /// Unity's Min attribute clamps values entered in the inspector, keeping the arm reach at least
    /// one grid and the two rates below above zero.
    /// </summary>
    [Min(1)]
    public int armLength;
    [Min(1e-10f)]
    public float cyclesPerMinute;
    [Tooltip("Only applies to Burner Inserters")]
    [Min(1e-10f)]
    public float fuelConsumptionRate;
    public InserterInstance.InserterSoundTiming rotateToGiveSoundTiming;
    public InserterInstance.InserterSoundTiming rotateToTakeSoundTiming;

    /// <summary>
    /// Marked NonSerialized, so Unity neither saves nor loads it with the asset; it holds only
    /// values assigned while running.
    /// </summary>
    [NonSerialized]
    public InserterOverrideSettings runtimeSettings;

    public override MachineTypeEnum GetInstanceType() => MachineTypeEnum.Inserter;

    /// <summary>
    /// Inserters supply no machine list, so callers of GenerateMachineList get null for this type.
    /// </summary>
    public override MachineInstanceList<InserterInstance, InserterDefinition> GenerateMachineList() => null;

    #region Inspector

    public static void UpdateStreamedVisuals (ref InserterInstance inst, Span<Matrix4x4> dynamicLocalMatrices, ref StreamedMachineData<InserterInstance, InserterDefinition> streamedData, float dt) {
    }

    public static bool UpdateAudioState(ref InserterInstance inst, ref StreamedMachineData<InserterInstance, InserterDefinition> streamedData) {
        return true;
    }

    /// <summary>
    /// The out parameter receives UpdateAudioState, which returns true without reading the instance
    /// or the streamed data.
    /// </summary>
    public override bool SetCustomAudioUpdateFunction(out UpdateAudioStateFunction<InserterInstance, InserterDefinition> func) {
        func = UpdateAudioState;
        return true;
    }

    public override void InitStreamingDataFunctions(ref StreamedMachineData<InserterInstance, InserterDefinition> streamedData, ref InserterInstance inst) {
    }
    #endregion

    #region Gizmos and Inspector stuff

    [Serializable]
    public struct InserterVisStateData {
        public DirectionalityStatus directionalityStatus;

        /// <summary>
        /// Indexed by ArmState cast to int, one slot per state: swinging to give plays Rotate,
        /// swinging to take plays Extend, waiting to give plays Retract, and waiting to take plays
        /// nothing. Example: SwingingToTake is 1, so MAPPING[1] is Extend. The static constructor
        /// fills it before the type is first used.
        /// </summary>
        public static InserterInstance.InserterSound[] MAPPING;
        static InserterVisStateData() {
            MAPPING = new InserterInstance.InserterSound[4];
            MAPPING[(int)InserterInstance.ArmState.SwingingToGive] = InserterInstance.InserterSound.Rotate;
            MAPPING[(int)InserterInstance.ArmState.SwingingToTake] = InserterInstance.InserterSound.Extend;
            MAPPING[(int)InserterInstance.ArmState.WaitingToGive] = InserterInstance.InserterSound.Retract;
            MAPPING[(int)InserterInstance.ArmState.WaitingToTake] = InserterInstance.InserterSound.None;
        }
    }

    public enum DirectionalityStatus { None, MachineInput, MachineOutput, MachineToMachine, ConveyorToConveyor }
    #endregion
}
