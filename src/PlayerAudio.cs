/*
 * Holds the FMOD audio sources for player-facing sounds, each assigned per field, plus a two-level
 * lookup from a player action and a sound type to a source. Start builds the lookup from the
 * actionSoundTypeInfo list, and GetActionSoundType reads it, returning the default value before
 * that or for any missing pair. Two write-only properties push a progress value into the
 * small-build and tech tree events as named FMOD parameters.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

public class PlayerAudio : MonoBehaviour
{
    [Header("Machines")]
    [Obsolete] public FMODAudioSource chestOpen;
    [Obsolete] public FMODAudioSource chestClose;

    [Header("Movement")]
    [Obsolete] public FMODAudioSource footstep;
    [Obsolete] public FMODAudioSource landing;
    [Obsolete] public FMODAudioSource jumpTakeoff;

    [Header("Building UX")]
    public FMODAudioSource enterBuildMode;
    public FMODAudioSource exitBuildMode;
    public FMODAudioSource buildModeIdle;
    [Space(10)] public FMODAudioSource moveBuildingOnGrid;
    public FMODAudioSource rotateBuildingOnGrid;
    [Space(10)] public FMODAudioSource buildSmall;
    public FMODAudioSource buildLarge;
    public FMODAudioSource buildClick;
    public FMODAudioSource buildError;
    public FMODAudioSource secondaryBuildClick;
    public FMODAudioSource buildGoBack;
    [Space(10)] public FMODAudioSource enterEraseMode;
    public FMODAudioSource exitEraseMode;
    public FMODAudioSource eraseModeIdle;
    public FMODAudioSource eraseClick;
    public FMODAudioSource eraseObject;
    [Space(10)] public FMODAudioSource powerLost;

    [Header("UI/UX")]
    public FMODAudioSource error;
    [Space(10)] public FMODAudioSource pauseMenuOpen;
    public FMODAudioSource pauseMenuClose;
    public FMODAudioSource pauseMenuConfirm;
    public FMODAudioSource pauseMenuLoadSave;
    public FMODAudioSource pauseMenuGoBack;

    [Space(10)] public FMODAudioSource cursorTickSlow;
    public FMODAudioSource cursorTickFast;
    public FMODAudioSource changeTabTick;
    public FMODAudioSource changeFilterTick;
    public FMODAudioSource menuFocusChange;

    [Space(10)] public FMODAudioSource craft;
    public FMODAudioSource hitClearCraftingQueue;
    public FMODAudioSource confirmClearCraftingQueue;
    public FMODAudioSource cancelClearCraftingQueue;
    public FMODAudioSource completeIntermediateCraftingQueueItem;
    public FMODAudioSource completeFinalCraftingQueueItem;

    [Space(10)] public FMODAudioSource inspectMachine;
    public FMODAudioSource exitInspectMachine;

    [Space(10)] public FMODAudioSource transferItems;
    public FMODAudioSource takeAllResources;

    [Space(10)] public FMODAudioSource navigateHotbarTick;
    public FMODAudioSource setHotbarEntry;

    [Space(10)] public FMODAudioSource selectResearch;

    [Obsolete] public FMODAudioSource researchUnlockAcquired;
    [Obsolete] public FMODAudioSource researchUnlockCompleted;

    [Space(10)] public FMODAudioSource newQuest;
    [Obsolete] public FMODAudioSource completeQuest;
    public FMODAudioSource gainQuestPip;
    public FMODAudioSource rewardPopup;
    
    public FMODAudioSource menuSnapshot;

    [Space(10)] public FMODAudioSource techTreeBuildUp;
    public FMODAudioSource techTreeActivated;
    public FMODAudioSource techTreeDeactivated;
    [Tooltip("Played when the player tries to activate a tech tree node but can't")]
    public FMODAudioSource techTreeActivateError;

    [Space(10)] public FMODAudioSource productionTerminalTierUpgrade;
    public FMODAudioSource allPlayersProductionTerminalUpgrade;
    
    public FMODAudioSource carouselMenuChangeTick;

    [Header("Tools")]
    [Obsolete] public FMODAudioSource takeOutTool;
    [Obsolete] public FMODAudioSource putAwayTool;

    [Space(10)] public FMODAudioSource pickaxeSwing;
    [Obsolete] public FMODAudioSource pickaxeOreClang;
    public FMODAudioSource pickaxeUnbreakableClang;

    [Space(10), Obsolete] public FMODAudioSource resourceRadarPing;
    public FMODAudioSource radarResourceFound;

    [Header("Replacer Tool")]
    [Tooltip("Played when the player starts using the replacer tool on a valid machine")]
    public FMODAudioSource replacerStart;
    [Tooltip("Plays while the player is drawing the replace box")]
    public FMODAudioSource replacerIdle;
    [Tooltip("Played when the player tries to use the replacer tool on an invalid valid machine")]
    public FMODAudioSource replacerError;
    [Tooltip("Played when the player holds the button and adds a machine to the drawn box")]
    public FMODAudioSource replacerIncreaseSelection;
    [Tooltip("Played when the player holds the button and removes a machine from the drawn box")]
    public FMODAudioSource replacerDecreaseSelection;
    [Tooltip("Played when the player lets go of the input and at least one machine has been replaced")]
    public FMODAudioSource replacerFinish;
    [Tooltip("Played when the player lets go of the input and no machines have been replaced")]
    public FMODAudioSource replacerFinishNoMachines;
    [Tooltip("Played when the player changes the selected replacement in the UI")]
    public FMODAudioSource replacerChangeSelection;

    [Header("Laser Gun Ping")]
    [Tooltip("Played when the player fires a ping with the laser gun")]
    public FMODAudioSource laserGunFirePing;
    [Tooltip("Played when a ping occurs in the world")]
    public FMODAudioSource laserGunLocationPing;

    [Header("Teleportation")]
    [Tooltip("Played whenever a player teleports or is respawned")]
    public FMODAudioSource playerTeleported;
    
    [Header("Contextual SFX")]
    public List<ActionSoundTypeInfo> actionSoundTypeInfo;
    /// <summary>
    /// Null until SetupActionSoundTypeInfo runs; both levels use the enum comparers above.
    /// </summary>
    public Dictionary<PlayerAction, Dictionary<SoundType, FMODAudioSource>> actionSoundTypeLookup;
    
    [Header("Multiplayer")]
    [Tooltip("Played when a player joins a Techtonica session.\nPlayed on all connected clients except for the new one.")]
    public FMODAudioSource playerJoinedGame;
    [Tooltip("Played when a player leaves a Techtonica session.\nPlayed on all connected clients except for the one that left (duh).")]
    public FMODAudioSource playerLeftGame;
    /// <summary>
    /// Write-only: sets the Progress parameter on the buildSmall event instance, so buildSmall must
    /// be assigned before it is used.
    /// </summary>
    public float buildsmallProgress { [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set => buildSmall.eventInstance.setParameterByName("Progress", value); }
    /// <summary>
    /// Write-only: sets the ActivationLerp parameter on the techTreeBuildUp event instance, so
    /// techTreeBuildUp must be assigned first.
    /// </summary>
    public float techTreeProgress { [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set => techTreeBuildUp.eventInstance.setParameterByName("ActivationLerp", value); }

    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Start()
    {
        // The lookup is built at Start, so GetActionSoundType finds nothing if it is called
        // earlier.
        SetupActionSoundTypeInfo();
    }

    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void SetupActionSoundTypeInfo()
    {
        // A new dictionary is made on each call, so calling again rebuilds from the current list
        // instead of adding to the old lookup.
        actionSoundTypeLookup = new Dictionary<PlayerAction, Dictionary<SoundType, FMODAudioSource>>(new EnumComparerPlayerAction());
        foreach (var info in actionSoundTypeInfo)
        {
            // The inner dictionary is created for the first entry of an action, and later entries
            // for the same action share it.
            if (!actionSoundTypeLookup.ContainsKey(info._action))
                actionSoundTypeLookup.Add(info._action, new Dictionary<SoundType, FMODAudioSource>(new EnumComparerSoundType()));
            // Add throws ArgumentException when the list holds the same action and sound type
            // twice, which stops the rest of the setup.
            actionSoundTypeLookup[info._action].Add(info._soundType, info._event);
        }
    }

    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public FMODAudioSource GetActionSoundType(PlayerAction action, SoundType soundType)
    {
        // Any failed step falls through to the default: no lookup yet, no entry for the action, or
        // no entry for the sound type.
        if (actionSoundTypeLookup != null
            && actionSoundTypeLookup.TryGetValue(action, out var sounds)
            && sounds.TryGetValue(soundType, out var sound))
            return sound;

        return default;
    }
}
