/*
 * Creates FMOD Studio event instances for voice-over lines. Each speaker kind maps to one
 * serialized EventReference. The new instance gets the shared dialogue callback, and its length is
 * reported in seconds. Awake must run first, since it sets the static instance and the callback
 * delegate that GetDialogueEventInstance attaches. A second lookup finds an event reference by
 * field name through reflection.
 */
using System;
using FMOD;
using FMODUnity;
using UnityEngine;
using AOT;
using FMOD.Studio;
using Debug = UnityEngine.Debug;
using EVENT_CALLBACK = FMOD.Studio.EVENT_CALLBACK;
using Object = UnityEngine.Object;

public class VOPlaybackManager : MonoBehaviour {

    public static VOPlaybackManager instance;
    /// <summary>
    /// Held in a field, which keeps the delegate passed to FMOD referenced for as long as this
    /// component lives.
    /// </summary>
    public EVENT_CALLBACK dialogueCallback;

    /// <summary>
    /// GetDialogueEventInstance picks among these fields by speaker, and
    /// GetLinkedOnFlagTriggerWithKey reaches them by field name. Renaming a field therefore changes
    /// which keys resolve.
    /// </summary>
    [Header("Speaker Event References")] 
    [SerializeField]
    public EventReference defaultSpeakerEvent;
    [SerializeField]
    public EventReference systemEvent;
    [SerializeField]
    public EventReference sparksEvent;
    [SerializeField]
    public EventReference sparksRadioEvent;
    [SerializeField]
    public EventReference paladinEvent;
    [SerializeField]
    public EventReference cutsceneEvent;
    [SerializeField]
    public EventReference unknownSpeakerEvent;
    [SerializeField]
    public EventReference tapwireAEvent;
    [SerializeField]
    public EventReference tapwireBEvent;
    [SerializeField]
    public EventReference environmentSpeakerEvent;
    [SerializeField]
    public EventReference cutscene2Event;
    [SerializeField]
    public EventReference paladinTapwirePlaybackEvent;
    [SerializeField]
    public EventReference sparksTapwirePlaybackEvent;
    [SerializeField]
    public EventReference mirageEvent;
    [SerializeField]
    public EventReference mirageRadioEvent;

    public Sound currentSound;

    /// <summary>
    /// Each Awake replaces the static instance, so the last manager to wake is the one other code
    /// reaches.
    /// </summary>
    public void Awake() {
        instance = this;
        dialogueCallback = VOPlaybackManager.DialogueEventCallback;
    }

    public EventInstance GetDialogueEventInstance(string key, NarrativeEntryData.Speaker speaker, out float length) {
        EventInstance eventInstance = default(EventInstance);
        // A speaker with no case here keeps the default EventInstance handle. The callback and
        // description calls below still run on it, and their result codes are not checked.
        switch (speaker) {
            case NarrativeEntryData.Speaker.Default:
                eventInstance = RuntimeManager.CreateInstance(defaultSpeakerEvent);
                break;
            case NarrativeEntryData.Speaker.System:
                eventInstance = RuntimeManager.CreateInstance(systemEvent);
                break;
            case NarrativeEntryData.Speaker.Sparks:
                eventInstance = RuntimeManager.CreateInstance(sparksEvent);
                break;
            case NarrativeEntryData.Speaker.SparksRadio:
                eventInstance = RuntimeManager.CreateInstance(sparksRadioEvent);
                break;
            case NarrativeEntryData.Speaker.Paladin:
                eventInstance = RuntimeManager.CreateInstance(paladinEvent);
                break;
            case NarrativeEntryData.Speaker.Cutscene:
                eventInstance = RuntimeManager.CreateInstance(cutsceneEvent);
                break;
            case NarrativeEntryData.Speaker.Unknown:
                eventInstance = RuntimeManager.CreateInstance(unknownSpeakerEvent);
                break;
            case NarrativeEntryData.Speaker.TapwireA:
                eventInstance = RuntimeManager.CreateInstance(tapwireAEvent);
                break;
            case NarrativeEntryData.Speaker.TapwireB:
                eventInstance = RuntimeManager.CreateInstance(tapwireBEvent);
                break;
            case NarrativeEntryData.Speaker.Environment:
                eventInstance = RuntimeManager.CreateInstance(environmentSpeakerEvent);
                break;
            case NarrativeEntryData.Speaker.Cutscene2:
                eventInstance = RuntimeManager.CreateInstance(cutscene2Event);
                break;
            case NarrativeEntryData.Speaker.PaladinTapwirePlayback:
                eventInstance = RuntimeManager.CreateInstance(paladinTapwirePlaybackEvent);
                break;
            case NarrativeEntryData.Speaker.SparksTapwirePlayback:
                eventInstance = RuntimeManager.CreateInstance(sparksTapwirePlaybackEvent);
                break;
            case NarrativeEntryData.Speaker.Mirage:
                eventInstance = RuntimeManager.CreateInstance(mirageEvent);
                break;
            case NarrativeEntryData.Speaker.MirageRadio:
                eventInstance = RuntimeManager.CreateInstance(mirageRadioEvent);
                break;
        }

        // The callback is attached before the length is read. The instance is returned without
        // being started.
        eventInstance.setCallback(dialogueCallback);

        EventDescription description;
        eventInstance.getDescription(out description);
        description.getLength(out int l);
        // FMOD reports event length in milliseconds, so dividing by 1000 gives seconds. Example:
        // 2500 becomes 2.5.
        length = l / 1000f;

        return eventInstance;
    }

    /// <summary>
    /// MonoPInvokeCallback lets AOT-compiled builds marshal this static method so FMOD's native
    /// code can call it.
    /// </summary>
    [MonoPInvokeCallback(typeof(EVENT_CALLBACK))]
    public static FMOD.RESULT DialogueEventCallback(EVENT_CALLBACK_TYPE type, IntPtr instancePtr, IntPtr parameterPtr) {
        if (parameterPtr == IntPtr.Zero) return FMOD.RESULT.OK;

        return FMOD.RESULT.OK;
    }

    public EventReference GetLinkedOnFlagTriggerWithKey(string key) {
        // Appends "Event" to the key and matches a public instance field, ignoring case, so
        // "sparksradio" finds sparksRadioEvent. A missing field, or a value that is not an
        // EventReference, yields a default EventReference.
        return GetType().GetField(key + "Event", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.IgnoreCase)?.GetValue(this) as EventReference? ?? default;
    }
}
