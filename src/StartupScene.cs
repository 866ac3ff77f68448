/*
 * Runs the boot sequence of the startup scene. Before the splash screen it uncaps the frame rate,
 * turns off vsync and sets the physics step. A coroutine then starts the menu music, shows the
 * disclaimer and the throbber, and loads scene 1 asynchronously with activation held back. Music
 * parameters change as loading progresses, and the new scene may activate only after a further
 * fixed wait.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using Steamworks;

public class StartupScene : MonoBehaviour
{
    public Transform throbber;
    public Transform gamePreviewDisclaimer;
    public float disclaimerShowTime = 5f;
 
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSplashScreen)]
    public static void InitAppSettings()
    {
        // With vSyncCount 0 the targetFrameRate applies and is set very high; fixed updates run
        // every 1/50 = 0.02 seconds.
        Application.targetFrameRate = 10000;
        QualitySettings.vSyncCount = 0;
        Time.fixedDeltaTime = 1f / 50f;
    }

    public void Awake()
    {
        // Low priority limits how much main-thread time asynchronous loading takes each frame.
        Application.backgroundLoadingPriority = ThreadPriority.Low;
    }

    public void Start()
    {
        StartCoroutine(LoadMenu());
    }

    public IEnumerator LoadMenu()
    {
        var stop1 = new WaitForSeconds(1);
        var stopp2 = new WaitForSeconds(2);
        var stopp0_5 = new WaitForSeconds(0.5f);
    
        //Since we have a manual volume fader going on, we need to sync the music playback time to the game volume on start up.
        FMOD.Studio.PLAYBACK_STATE pbState;
        MusicManager.instance.musicEvent.getPlaybackState(out pbState);
        MusicManager.instance.musicEvent.start();

        if (disclaimerShowTime == 0)
        {
            disclaimerShowTime = 0.00f;
            gamePreviewDisclaimer.gameObject.SetActive(false);
        }
        yield return new WaitForSeconds(disclaimerShowTime);
        
        gamePreviewDisclaimer.gameObject.SetActive(true);

        yield return stopp2;

        throbber.gameObject.SetActive(true);

        yield return stop1;

        yield return new WaitForEndOfFrame();

        AsyncOperation async = SceneManager.LoadSceneAsync(1);
        // While activation is disallowed, Unity holds progress at 0.9 and isDone stays false, so
        // the loop runs until allowSceneActivation is set.
        async.allowSceneActivation = false;
        float boot = 0;

        while (!async.isDone)
        {
            yield return null;

            // boot caches the last progress read. Once it holds exactly 0.9, this branch is
            // skipped and the code below runs instead.
            if (boot != 0.9f)
            {
                boot = async.progress;
                if (async.progress == 0.9f)
                {
                    // Progress has reached 0.9, so the music moves to game_mode 2 and unpauses,
                    // and the throbber hides one second later.
                    MusicManager.instance.musicEvent.setParameterByName("game_mode", 2);
                    MusicManager.instance.musicEvent.setPaused(false);

                    yield return stop1;
                    throbber.gameObject.SetActive(false);

                    yield return stopp0_5;
                    continue;
                }

                // While loading is still under way, the music parameter is set to game_mode 1 each
                // frame.
                MusicManager.instance.musicEvent.setParameterByName("game_mode", 1);
                continue;
            }

            // After progress has held at 0.9, waits a fixed 15.5 seconds before hiding the
            // throbber.
            yield return new WaitForSeconds(15.5f);
            throbber.gameObject.SetActive(false);
            // Lets the held scene activate. isDone then becomes true and the loop ends.
            async.allowSceneActivation = true;
        }
    }
}
