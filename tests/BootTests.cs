/*
 * Boots the program, checks the frame-rate, vsync and fixed-step settings, then steps frames until
 * scene 1 is active. On the way it records whether the startup scene showed its disclaimer and
 * throbber, and each change of the music's game_mode parameter. The assembly attribute turns off
 * xUnit's parallel runs for every test in the assembly, because the tests share one engine and its
 * static game state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class BootTests
{
    [Fact]
    public void StartupSetsAppSettingsAndReachesSceneOneWithTheMusicParameterSet()
    {
        Host.Program.Boot();
        Assert.Equal(10000, Application.targetFrameRate);
        Assert.Equal(0, QualitySettings.vSyncCount);
        Assert.Equal(0.02f, Time.fixedDeltaTime);

        var startup = Object.FindObjectOfType<StartupScene>();
        bool disclaimerShown = false, throbberShown = false;
        var gameModes = new List<float>();
        // Runs at most 2000 frames of 0.02 s, which is 40 simulated seconds, and stops as soon as
        // build index 1 is the active scene.
        for (int frame = 0; frame < 2000 && SceneManager.GetActiveScene().buildIndex != 1; frame++)
        {
            Engine.Frame(0.02f);
            // startup tests false once its object is destroyed, so the flags are only sampled
            // while it lives; |= keeps any frame where the part was shown.
            disclaimerShown |= startup && startup.gamePreviewDisclaimer.gameObject.activeSelf;
            throbberShown |= startup && startup.throbber.gameObject.activeSelf;
            MusicManager.instance.musicEvent.getParameterByName("game_mode", out float gameMode);
            // Only changes are appended, so readings such as 0, 0, 1, 1, 2 are recorded as 0, 1,
            // 2.
            if (gameModes.Count == 0 || gameModes[gameModes.Count - 1] != gameMode)
            {
                gameModes.Add(gameMode);
            }
        }

        Assert.True(disclaimerShown && throbberShown);
        // The startup scene object is expected to be destroyed by the time the main menu is
        // active.
        Assert.False(startup);
        Assert.Equal("Main Menu", SceneManager.GetActiveScene().name);
        Assert.Equal(new List<float> { 0f, 1f, 2f }, gameModes);
        MusicManager.instance.musicEvent.getPlaybackState(out FMOD.Studio.PLAYBACK_STATE state);
        Assert.Equal(FMOD.Studio.PLAYBACK_STATE.PLAYING, state);
    }
}
