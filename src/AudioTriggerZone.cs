/*
 * Zone component that turns a player entering or leaving into FMOD actions, either setting a
 * global parameter or starting and stopping event instances. OnZoneEnter and OnZoneExit both route
 * into Trigger. Trigger walks the inspector-configured audioTriggers and acts only on those whose
 * trigger matches the event. Started instances are kept in playingEvents under their event path. A
 * later Stop entry with the same path can then find and fade out the instance that a Start entry
 * created.
 */
using System.Collections.Generic;
using FMOD.Studio;
using FMODUnity;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Serialization;

public class AudioTriggerZone : TriggerZone
{
    [Header("Player Trigger Zone Settings")]
    [TriggerZoneTag, Tooltip("Will save this zone tag On Zone Enter"), SerializeField] public string zoneTag;
    /// <summary>
    /// When false, Trigger does nothing for enter or exit events reported for non-local players.
    /// </summary>
    [SerializeField] public bool triggerForAllPlayers;

    [Header("Audio Conditions and Triggers")]
    [Tooltip("PlayerZoneTag is set on zone Enter. Quest marker is set through interactions.")]
    public ZoneIgnoreCondition activeCondition;

    [ShowIf("ActiveUseQuestMarker"), QuestMarker, SerializeField]
    public string activeConditionQuestMarker;

    [ShowIf("ActiveUseZoneTags"), TriggerZoneTag, SerializeField]
    public string activeConditionZoneTag;

    [ShowIf("ActiveUseQuestActiveOrComplete"), SerializeField]
    public QuestData activeConditionQuest;

    [Space(10)]
    [Tooltip("PlayerZoneTag is set on zone Enter. Quest marker is set through interactions.")]
    public ZoneIgnoreCondition ignoreCondition;

    [ShowIf("IgnoreUseQuestMarker"), QuestMarker, SerializeField,
     FormerlySerializedAs("questMarker")]
    public string ignoreConditionQuestMarker;

    [ShowIf("IgnoreUseZoneTags"), TriggerZoneTag, SerializeField,
     FormerlySerializedAs("zoneTag")]
    public string ignoreConditionZoneTag;

    [ShowIf("IgnoreUseQuestActiveOrComplete"), SerializeField]
    public QuestData ignoreConditionQuest;

    [Space(10)]
    public AudioTrigger[] audioTriggers;


    public PlayerQuestSystem pqs;

    /// <summary>
    /// Keyed by event path, so at most one instance per path is tracked, and a second Start for the
    /// same path replaces the stored entry.
    /// </summary>
    public Dictionary<string, EventInstance> playingEvents = new Dictionary<string, EventInstance>();

    public override void OnZoneEnter(bool isLocalPlayer)
    {
        Trigger(GameEventTrigger.TriggerEnter, isLocalPlayer);
    }

    public override void OnZoneExit(bool isLocalPlayer)
    {
        Trigger(GameEventTrigger.TriggerExit, isLocalPlayer);
    }

    public void Trigger(GameEventTrigger gameEvent, bool isLocalPlayer)
    {
        // Crossings by remote players are ignored unless triggerForAllPlayers is set.
        if (!isLocalPlayer && !triggerForAllPlayers)
            return;
        foreach (AudioTrigger audioTrigger in audioTriggers)
        {
            // Entries set to None never match the events that OnZoneEnter and OnZoneExit pass in.
            if (audioTrigger.trigger != gameEvent)
                continue;
            // Parameter entries use only parameter and value. Otherwise soundAction decides: Start
            // creates and starts a new instance and records it. Stop removes the instance recorded
            // for that path and stops it with fade-out, and does nothing if none is recorded.
            if (audioTrigger.fmodType == FmodEventParameter.Parameter)
                RuntimeManager.StudioSystem.setParameterByName(audioTrigger.parameter, audioTrigger.value);
            else if (audioTrigger.soundAction == AudioStartStop.Start)
                (playingEvents[audioTrigger.eventReference.Path] = RuntimeManager.CreateInstance(audioTrigger.eventReference)).start();
            else if (playingEvents.Remove(audioTrigger.eventReference.Path, out EventInstance playing))
                playing.stop(STOP_MODE.ALLOWFADEOUT);
        }
    }
    
    public enum ZoneIgnoreCondition
    {
        None,
        PlayerZoneTag,
        QuestMarkerSet,
        AlwaysActive,
        QuestActiveOrComplete
    }
    
    public enum AudioStartStop
    {
        Start, Stop
    };

    public enum GameEventTrigger
    {
        None, TriggerEnter, TriggerExit
    }

    public enum FmodEventParameter
    {
        Event, Parameter
    }

    [System.Serializable]
    public class AudioTrigger
    {
        public GameEventTrigger trigger;
        /// <summary>
        /// Hidden for parameter entries because Trigger never reads it in that case.
        /// </summary>
        [HideIf("IsParameter"), AllowNesting] public AudioStartStop soundAction;

        [Tooltip("Whether this is an Event/Snapshot or Global Paramter")] 
        public FmodEventParameter fmodType;
        public EventReference eventReference;

        [ShowIf("IsParameter"), AllowNesting, ParamRef]
        public string parameter;

        [ShowIf("IsParameter"), AllowNesting]
        public float value;

        [ShowIf("HasTrigger"), AllowNesting]
        public Direction_6Way direction;
    }
}
