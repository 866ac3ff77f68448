/*
 * Persistent audio singleton. On Awake it records itself as the instance, survives scene loads and
 * creates the FMOD music event instance without starting it. Scanned fragment ids accumulate in a
 * set.
 */
using System.Collections.Generic;
using FMOD.Studio;
using FMODUnity;
using UnityEngine;

public class MusicManager : MonoBehaviour
{
    public static MusicManager instance;

    public EventReference music;

    public EventInstance musicEvent;

    public readonly HashSet<string> scannedFragments = new HashSet<string>();

    public void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
        musicEvent = RuntimeManager.CreateInstance(music);
    }

    public void ScannedFragment(string fragmentId)
    {
        scannedFragments.Add(fragmentId);
    }
}
