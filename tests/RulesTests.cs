using CommandTerminal;
using FMOD.Studio;
using Xunit;

public class RulesTests
{
    [Fact]
    public void SongSkipRestartsTheMusicEventSoItsPlaylistPicksTheNextSong()
    {
        Session.Start();
        EventInstance music = MusicManager.instance.musicEvent;
        music.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
        Terminal.Shell.RunCommand("song_skip");
        music.getPlaybackState(out PLAYBACK_STATE state);
        Assert.Equal(PLAYBACK_STATE.PLAYING, state);
        Session.End();
    }
}
