/*
 * Base network build record holding machine entries, deselections and placement context. Each
 * subclass names its builder type.
 */
using System;
using UnityEngine;

[Serializable]
public abstract class NetworkBuildInfo : NetworkActionInfo
{
    [Serializable]
    public struct MachineData
    {
        public uint machineId;
        public MachineTypeEnum machineType;
        public int machineSubTypeId;
        public int resId;
        public Vector3Int gridPosition;
        public int yawRotation;
    }

    public MachineData[] machines = new MachineData[0];
    public uint[] deselects = new uint[0];
    public bool withId;
    public bool buildOrProceed;
    public Vector3 center;
    public Vector3 saveOrigin;
    public Quaternion saveOriginRotation = Quaternion.identity;
    public int planetId;
    public bool splitFactory;
    public bool cheating;
    public int saveBlockProfileType;

    public abstract BuilderInfo.BuilderType builderType { get; }

    /// <summary>
    /// After a successful client build, raises the local next machine id to NextID when NextID is
    /// higher, never lowering it. The action is marked processed whether or not the build
    /// succeeded.
    /// </summary>
    public override void ProcessOnClient()
    {
        if (NetworkLibrary.ClientBuild_TryBuilding(this) && MachineManager.Instance != null && NextID > MachineManager.Instance.nextMachineId)
        {
            MachineManager.Instance.nextMachineId = NextID;
        }

        ActionProcessed = true;
    }

    public abstract NetworkBuildInfo Clone();

    /// <summary>
    /// Copies the base and action fields into a subclass instance. The arrays are cloned, so the
    /// copy owns its own MachineData structs and id array.
    /// </summary>
    protected void Clone(NetworkBuildInfo res)
    {
        res.machines = (MachineData[])machines.Clone();
        res.deselects = (uint[])deselects.Clone();
        res.withId = withId;
        res.buildOrProceed = buildOrProceed;
        res.center = center;
        res.saveOrigin = saveOrigin;
        res.saveOriginRotation = saveOriginRotation;
        res.planetId = planetId;
        res.splitFactory = splitFactory;
        res.cheating = cheating;
        res.saveBlockProfileType = saveBlockProfileType;
        res.actionID = actionID;
        res.actionType = actionType;
    }

    /// <summary>
    /// Summarises builder type, machine count and cheat flag as text.
    /// </summary>
    public override string ToString()
    {
        return $"{nameof(builderType)}: {builderType}, {nameof(machines)}: {machines.Length}, {nameof(cheating)}: {cheating}";
    }
}
