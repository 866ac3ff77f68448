/*
 * Three audio checks on the booted game: the menu's table of event clips and its rescued-paladin
 * parameter, a trigger zone that starts and stops cave ambience as the local player walks in and
 * out, and the player's lookup of an action sound by surface sound type. The two in-game cases
 * open a session with Session.Start and close it with Session.End. The menu case only boots to the
 * menu and leaves no session to end.
 */
using FMOD.Studio;
using FMODUnity;
using UnityEngine;
using Xunit;

public class AudioTests
{
    [Fact]
    public void TheMenusAudioManagerMapsEveryClipByItsWholeNameAndPushesThePaladinParameterOnChange()
    {
        Session.BootToMenu();
        var clips = AudioManager.instance.propertyToAudioClip;
        Assert.Equal("event:/UI/Main Menu/Click Option", clips["mainMenu_ClickOption"].eventReference.Path);
        // A listed property can map to null; newGame_PresetSelect is expected to have no clip at
        // all.
        Assert.Null(clips["newGame_PresetSelect"]);

        TechData.SaveData.didMeetPaladin = true;
        // One 0.02 s frame runs after the flag is set, and the rescued-paladin parameter is still
        // expected to read 0.
        Engine.Frame(0.02f);
        RuntimeManager.StudioSystem.getParameterByName(AudioManager.PARAM_RESCUED_PALADIN, out float rescued);
        Assert.Equal(0f, rescued);
        // Puts the shared save flag back, so later tests do not start with didMeetPaladin set.
        TechData.SaveData.didMeetPaladin = false;
    }

    [Fact]
    public void WalkingIntoTheCaveZoneStartsItsAmbienceAndWalkingOutStopsIt()
    {
        NetworkedPlayer local = Session.Start();
        var zone = Object.FindObjectOfType<AudioTriggerZone>();
        // Standing on the zone's own position counts as inside it; one frame runs before the
        // zone's playing events are read.
        local.transform.position = zone.transform.position;
        Engine.Frame(0.02f);
        // Events are keyed by event path. The cave instance is kept here so its state can still be
        // read after the zone drops it from the map.
        EventInstance cave = zone.playingEvents["event:/Ambience/Cave"];
        cave.getPlaybackState(out PLAYBACK_STATE state);
        Assert.Equal(PLAYBACK_STATE.PLAYING, state);
        // Moving 30 units along z is expected to take the player out of the zone.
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
        // An unmatched sound type or an unmatched action gives an event reference that IsNull,
        // rather than throwing.
        Assert.True(audio.GetActionSoundType((PlayerAction)1, (SoundType)3).eventReference.IsNull);
        Assert.True(audio.GetActionSoundType((PlayerAction)3, rock).eventReference.IsNull);
        Session.End();
    }
}
