using FMOD.Studio;
using FMODUnity;
using UnityEngine;
using Xunit;

public class AudioTests
{
    [Fact]
    public void DialogueInstanceUsesTheSpeakersEventAndCarriesTheCallback()
    {
        var vo = new GameObject("VO").AddComponent<VOPlaybackManager>();
        vo.paladinEvent = new EventReference { Path = "event:/VO/Paladin" };
        vo.mirageRadioEvent = new EventReference { Path = "event:/VO/Mirage Radio" };

        EventInstance paladin = vo.GetDialogueEventInstance("line", NarrativeEntryData.Speaker.Paladin, out float length);
        paladin.getDescription(out EventDescription description);
        description.getPath(out string path);
        Assert.Equal("event:/VO/Paladin", path);
        Assert.Equal(0f, length);

        vo.GetDialogueEventInstance("line", NarrativeEntryData.Speaker.MirageRadio, out _).getDescription(out description);
        description.getPath(out path);
        Assert.Equal("event:/VO/Mirage Radio", path);
        Assert.NotNull(vo.dialogueCallback);
    }

    [Fact]
    public void AudioDefinesLoadsItsAssetAndListsEveryField()
    {
        AudioDefines defines = AudioDefines.instance;
        Assert.Equal("Audio Defines", defines.name);
        Assert.Equal("event:/UI/Main Menu/Click Option", defines.mainMenu_ClickOption.eventReference.Path);
        Assert.Null(defines.buildClick);
        Assert.Contains("_mainMenu_ClickOption", defines.GetAllAudioClipFieldNames());
        Assert.Contains("_ui_dropdownClose", defines.GetAllAudioClipFieldNames());
    }

    [Fact]
    public void AudioManagerMapsEveryClipByItsWholeNameAndPushesThePaladinParameterOnChange()
    {
        var go = new GameObject("Audio");
        go.SetActive(false);
        var audio = go.AddComponent<AudioManager>();
        audio._audioDefines = AudioDefines.instance;
        go.SetActive(true);

        Assert.Same(AudioDefines.instance.mainMenu_ClickOption, audio.GetAudioClip("mainMenu_ClickOption"));
        Assert.Same(AudioDefines.instance.mainMenu_GoBack, audio.GetAudioClip("mainMenu_GoBack"));
        Assert.Null(audio.GetAudioClip("newGame_PresetSelect"));

        AudioManager.SetGlobalAudioParameter("Intensity", 0.5f);
        RuntimeManager.StudioSystem.getParameterByName("Intensity", out float intensity);
        Assert.Equal(0.5f, intensity);

        TechData.SaveData.didMeetPaladin = true;
        Engine.Frame(0.02f);
        RuntimeManager.StudioSystem.getParameterByName(AudioManager.PARAM_RESCUED_PALADIN, out float rescued);
        Assert.Equal(0f, rescued);
        TechData.SaveData.didMeetPaladin = false;
        Object.DestroyImmediate(go);
    }

    [Fact]
    public void EventSourcePlaysStopsAndDestroysItsInstanceAndStartsANewOneAtAPosition()
    {
        var managers = new GameObject("Audio Manager");
        managers.SetActive(false);
        managers.AddComponent<AudioManager>()._audioDefines = AudioDefines.instance;
        managers.SetActive(true);
        var source = new FMODAudioSource { eventReference = new EventReference { Path = "event:/SFX/Test" } };
        Assert.False(source.IsPlaying);
        source.Pitch = 2f;
        source.Volume = 0.5f;
        Assert.Equal(0f, source.Volume);

        source.PlayAtPosition(new Vector3(1, 2, 3));
        Assert.True(source.IsPlaying && source.hasPosition);
        source.Pitch = 2f;
        source.Mute = true;
        Assert.Equal(2f, source.Pitch);
        Assert.True(source.Mute);

        var other = new EventInstance();
        source.PlayNewInstanceAtPosition(ref other, Vector3.one);
        other.getPlaybackState(out PLAYBACK_STATE otherState);
        Assert.Equal(PLAYBACK_STATE.PLAYING, otherState);
        Assert.NotEqual(source.eventInstance, other);

        source.Stop();
        Assert.False(source.IsPlaying);
        source.PlayRandomClip();
        source.eventInstance.getParameterByName("RandomClip", out float clip);
        Assert.InRange(clip, 0f, 99f);
        Assert.True(source.IsPlaying);

        source.Destroy();
        Assert.True(source.IsNull && source.eventReference.IsNull);
        Assert.False(source.IsPlaying);
        Object.DestroyImmediate(managers);
    }

    [Fact]
    public void WalkingIntoTheCaveZoneStartsItsAmbienceAndWalkingOutStopsIt()
    {
        NetworkedPlayer local = Session.Start();
        var zone = Object.FindObjectOfType<AudioTriggerZone>();
        local.transform.position = zone.transform.position;
        Engine.Frame(0.02f);
        EventInstance cave = zone.playingEvents["event:/Ambience/Cave"];
        cave.getPlaybackState(out PLAYBACK_STATE state);
        Assert.Equal(PLAYBACK_STATE.PLAYING, state);
        local.transform.position += new Vector3(0f, 0f, 30f);
        Engine.Frame(0.02f);
        cave.getPlaybackState(out state);
        Assert.Equal(PLAYBACK_STATE.STOPPED, state);
        Assert.Empty(zone.playingEvents);
        Session.End();
    }

    [Fact]
    public void PlayerAudioFindsTheSoundForAnActionOnTheWorldsContextualSoundType()
    {
        Session.Start();
        PlayerAudio audio = Player.instance.audio;
        SoundType rock = Object.FindObjectOfType<ContextualSound>().soundType;
        Assert.Equal("event:/SFX/Dig Stone", audio.GetActionSoundType((PlayerAction)1, rock).eventReference.Path);
        Assert.True(audio.GetActionSoundType((PlayerAction)1, (SoundType)3).eventReference.IsNull);
        Assert.True(audio.GetActionSoundType((PlayerAction)3, rock).eventReference.IsNull);
        Session.End();
    }
}
