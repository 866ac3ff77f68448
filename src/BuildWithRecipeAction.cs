/*
 * A build action that carries a recipe id. The host runs the shared build checks and records a
 * delta when the info lists machines. Each client builds through the network library and advances
 * its next machine id when something was built.
 */
using Mirror;
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class BuildWithRecipeAction : BuildMachineAction
{
    public BuildWithRecipeInfo info;
    public override List<NetworkInventorySlot> GetPlayerInventoryChanges() { return GetPlayerInventoryChanges(info); }
    public override NetworkActionInfo GetInfo() { return info; }

    public override bool ProcessOnHost(NetworkConnectionToClient sender)
    {
        // A false result from the base check, because the game is not loaded or an exception was
        // thrown, stops the action before any delta or forwarding.
        if (!base.ProcessOnHost(info, sender))
            return false;
        if (info.machines.Length > 0)
            Host_AddDelta(info);
        ForwardToClients = !info.IgnoreProcessing;
        ActionProcessed = true;
        return true;
    }
}

[System.Serializable]
public class BuildWithRecipeInfo : SimpleBuildInfo
{
    public override BuilderInfo.BuilderType builderType => BuilderInfo.BuilderType.MachineInstanceDefaultBuilder;

    public int recipe;

    public BuildWithRecipeInfo()
    {
    }

    /// <summary>
    /// Copies every build field from an existing info and adds the recipe, so a plain build info
    /// can become a recipe build.
    /// </summary>
    public BuildWithRecipeInfo(SimpleBuildInfo info, int recipe)
    {
        this.machines = info.machines;
        this.deselects = info.deselects;
        this.withId = info.withId;
        this.buildOrProceed = info.buildOrProceed;
        this.center = info.center;
        this.saveOrigin = info.saveOrigin;
        this.saveOriginRotation = info.saveOriginRotation;
        this.planetId = info.planetId;
        this.splitFactory = info.splitFactory;
        this.cheating = info.cheating;
        this.saveBlockProfileType = info.saveBlockProfileType;

        this.recipe = recipe;
    }

    public override void ProcessOnClient()
    {
        bool builtSomething = NetworkLibrary.ClientBuild_TryBuildingWithRecipe(this);
        if (builtSomething)
        {
            // The id counter is taken from NextID only when something was built.
            MachineManager.Instance.nextMachineId = NextID;
        }

        ActionProcessed = true;
    }
        
    /// <summary>
    /// Base Clone fills the shared build fields of res; the recipe is set separately here.
    /// </summary>
    public override NetworkBuildInfo Clone()
    {
        var res = new BuildWithRecipeInfo();
        base.Clone(res);
        res.recipe = recipe;
        return res;
    }

    public override string ToString()
    {
        return $"{nameof(recipe)}: {recipe}";
    }
}
