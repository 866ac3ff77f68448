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
}
